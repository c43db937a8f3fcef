/*
 * Chooses which app to promote, caches its images and opens its store page. On Start it reads the
 * market info, checks on Android whether the market app is installed, and loads the config from
 * PlayerPrefs, falling back to the default config. Icon and cover URLs containing "/" are
 * downloaded once into persistent storage; bare names are loaded from Resources. After a spread
 * with a positive step, it fetches the next config, caches the JSON and raises SpreadAppUpdated so
 * listeners reload their sprites.
 */
using System;
using System.Collections.Generic;
using System.IO;

using TeltaNix.Manager;
using TeltaNix.Utils;

using UnityEngine;
using UnityEngine.Networking;

namespace TeltaNix.Spread
{
	[Serializable]
	public class MarketInfo
	{
		public string marketId;
		
		public string marketPackage;
	}

	[Serializable]
	public class SpreadConfig
	{
		public string zhName;

		public string enName;

		public string appId;

		public string iconUrl;

		public string converZhUrl;

		public string converEnUrl;

		public string marketUrl;

		public string marketWebUrl;

		/// <summary>
		/// A positive step makes DoSpread request a follow-up config; the step is sent to the
		/// server as spreadStep.
		/// </summary>
		public int step;
	}

	public class SpreadManager : MonoBehaviour
	{
		public MarketInfo marketInfo { get; private set; }
		
		public SpreadConfig spreadConfig { get; private set; }

		/// <summary>
		/// Static event raised after a new config is fetched and stored; subscribers refresh their
		/// sprites.
		/// </summary>
		public static Action SpreadAppUpdated;

		const string PREF_KEY_SPREAD_CONFIG = "PREF_KEY_SPREAD_CONFIG";
		const string PREF_KEY_SPREAD_STEP = "PREF_KEY_SPREAD_STEP";

		/// <summary>
		/// Set while a SpreadViewController is open so DoView cannot stack a second one; cleared by
		/// ScreenDismissed.
		/// </summary>
		bool isSpreadViewing;

		/// <summary>
		/// Stays false off Android or when no activity object is returned, so DoSpread then opens
		/// marketWebUrl.
		/// </summary>
		bool isMarketInstalled;

		void Start()
		{
			if (Singleton<DALDANOManager>.IsInstanceExists)
			{
				LoadData();
				VerifySpreadResource();
			}
		}

		public string GetAppName()
		{
			if (spreadConfig != null)
			{
				// English name for any non-Chinese locale; Chinese is the default when no
				// localization manager exists.
				if (DALDANOManager.localizationManager != null && !DALDANOManager.localizationManager.isChinese)
				{
					return spreadConfig.enName;
				}
				return spreadConfig.zhName;
			}
			return string.Empty;
		}
		
		public Sprite GetAppIcon()
		{
			if (spreadConfig != null)
			{
				return LoadSprite(spreadConfig.iconUrl);
			}
			return null;
		}

		public Sprite GetAppCover()
		{
			if (spreadConfig != null)
			{
				if (DALDANOManager.localizationManager != null && !DALDANOManager.localizationManager.isChinese)
				{
					return LoadSprite(spreadConfig.converEnUrl);	
				}
				return LoadSprite(spreadConfig.converZhUrl);
			}
			return null;
		}

		public void DoPreload()
		{
			VerifySpreadResource();
		}

		/// <summary>
		/// Logs the view, queues downloads of missing images, then instantiates the view prefab
		/// under the UI canvas with the current cover.
		/// </summary>
		public void DoView()
		{
			if (isSpreadViewing)
			{
				return;
			}
			isSpreadViewing = true;
			
			if (DALDANOManager.analyticsManager)
			{
				DALDANOManager.analyticsManager.CustomEvent("spread", new Dictionary<string, string>
				{
					{"type", "view"},
					{"name", DALDANOManager.spreadManager.GetAppName()}
				});
			}
			
			DoPreload();

			if (Singleton<DALDANOManager>.instance.gameSettings.spreadViewScreenPrefab != null)
			{
				var spreadView = Instantiate(Singleton<DALDANOManager>.instance.gameSettings.spreadViewScreenPrefab, Singleton<DALDANOManager>.instance.UICanvas.transform);
				if (spreadView != null)
				{
					spreadView.Setup(GetAppCover());
				}
			}
		}

		public void DoSpread()
		{
			if (DALDANOManager.analyticsManager)
			{
				DALDANOManager.analyticsManager.CustomEvent("spread", new Dictionary<string, string>
				{
					{"type", "spread"},
					{"name", DALDANOManager.spreadManager.GetAppName()}
				});
			}
			
			if (spreadConfig != null)
			{
				// marketUrl is used only when the market package was found on the device;
				// otherwise the web store page is opened.
				if (isMarketInstalled)
				{
					Application.OpenURL(spreadConfig.marketUrl);
				}
				else
				{
					Application.OpenURL(spreadConfig.marketWebUrl);
				}

				if (spreadConfig.step > 0)
				{
					RequestNextSpreadApp();
				}
			}
		}

		/// <summary>
		/// Receives the message that SpreadViewController.CloseSelf sends, which lets DoView open a
		/// view again.
		/// </summary>
		public void ScreenDismissed(UnityEngine.Object obj)
		{
			if (obj is SpreadViewController)
			{
				isSpreadViewing = false;
			}
		}

		void LoadData()
		{
			marketInfo = Singleton<DALDANOManager>.instance.marketInfo;
			var activity = DALDANOUtils.GetAndroidJavaObject();
			if (activity != null)
			{
				isMarketInstalled = activity.Call<bool>("isPackageInstalled", marketInfo.marketPackage);
			}
			
			// A config cached by an earlier RequestNextSpreadApp wins over the default, so the
			// promotion keeps its progress across launches.
			var jsonCache = PlayerPrefs.GetString(PREF_KEY_SPREAD_CONFIG);
			if (!string.IsNullOrEmpty(jsonCache))
			{
				spreadConfig = JsonUtility.FromJson<SpreadConfig>(jsonCache);
			}
			else
			{
				spreadConfig = Singleton<DALDANOManager>.instance.spreadConfig;
			}
		}

		void VerifySpreadResource()
		{
			if (spreadConfig == null)
			{
				return;
			}
			
			// Only iconUrl decides whether all three images are remote, so a config is expected to
			// use either all remote or all built-in images.
			if (!IsBuildInResource(spreadConfig.iconUrl))
			{
				VerifySpreadAppImage(spreadConfig.iconUrl);
				VerifySpreadAppImage(spreadConfig.converEnUrl);
				VerifySpreadAppImage(spreadConfig.converZhUrl);
			}
		}

		void VerifySpreadAppImage(string url)
		{
			string fileName = GetFileName(url);
			var filePath = Path.Combine(Application.persistentDataPath, fileName);
			if (!File.Exists(filePath))
			{
				DownloadImage(url);
			}
		}

		void RequestNextSpreadApp()
		{
			if (DALDANOManager.webRequest)
			{
				// On a non-null response that parses, the raw JSON is saved first, then the config
				// is swapped, missing images are queued and listeners are notified.
				DALDANOManager.webRequest.HttpGet(Singleton<DALDANOManager>.instance.spreadHostUrl, $"marketId={marketInfo.marketId}&spreadStep={spreadConfig.step}", downloadHandler =>
				{
					if (downloadHandler != null)
					{
						var jsonString = downloadHandler.text;
						var config = JsonUtility.FromJson<SpreadConfig>(jsonString);
						if (config != null)
						{
							PlayerPrefs.SetString(PREF_KEY_SPREAD_CONFIG, jsonString);
							spreadConfig = config;
							VerifySpreadResource();

							if (SpreadAppUpdated != null)
							{
								SpreadAppUpdated();
							}
						}
					}
				});
			}
		}

		void DownloadImage(string url)
		{
			if (DALDANOManager.webRequest)
			{
				DALDANOManager.webRequest.HttpGet(url, null, downloadHandler =>
				{
					if (downloadHandler != null)
					{
						var data = downloadHandler.data;
						string fileName = GetFileName(url);

						// Files are keyed by the last URL segment, so two URLs ending in the same
						// name share one cached file.
						File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName), data);
					}
				});
			}
		}

		Sprite LoadSprite(string url)
		{
			var fileName = GetFileName(url);
			if (string.IsNullOrEmpty(fileName))
			{
				return null;
			}

			if (!IsBuildInResource(url))
			{
				return LoadSpriteFromPersistent(fileName);
			}

			return Resources.Load<Sprite>(fileName);
		}

		Sprite LoadSpriteFromPersistent(string fileName)
		{
			string filePath = Path.Combine(Application.persistentDataPath, fileName);
			if (!File.Exists(filePath))
			{
				return null;
			}
			// The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
			Texture2D tex = new Texture2D(2, 2);
    		tex.LoadImage(File.ReadAllBytes(filePath));
			return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}

		string GetFileName(string url)
		{
			if (url == null)
			{
				return "";
			}
			// Takes the text after the last "/": "img/b.png" gives "b.png". A name with no slash,
			// such as "icon", is returned as is, and "img/" is returned whole because nothing
			// follows the slash.
			int startIndex = url.LastIndexOf("/");
			if (startIndex != -1 && startIndex < url.Length - 1)
			{
				return url.Substring(startIndex + 1);
			}
			return url;
		}

		bool IsBuildInResource(string url)
		{
			// A URL with no "/" counts as a Resources path; a null URL would throw here.
			return url.IndexOf("/") == -1;
		}
	}
}
