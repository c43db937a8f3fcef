/*
 * Wraps Unity PlayerPrefs for ints, strings and floats; every setter saves to disk at once, and
 * every getter returns the given default when the key is absent.
 */
using UnityEngine;

namespace TeltaNix.Utils
{
	public class PlayerPrefsManager : Singleton<PlayerPrefsManager>
	{
        public static int levelNumber
		{
			get { return PlayerPrefs.GetInt("levelNumber", 1); }
			set { PlayerPrefs.SetInt("levelNumber", value); }
		}

        public static void UpdateLevelNumber()
		{
            PlayerPrefs.Save();
		}

        /// <summary>
        /// Saving on each write keeps the value even if the app is closed without a normal quit.
        /// </summary>
        public void SetInt(string key, int value)
		{
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
		}

        public int GetInt(string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

        public void SetString(string key, string value)
		{
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
		}

        public string GetString(string key, string defaultValue)
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

        public void SetFloat(string key, float value)
		{
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
		}

        public float GetFloat(string key, float defaultValue)
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}

	}
}
