/*
 * Offers hooks through a singleton for leaderboards, opening URLs, logging events and confirming
 * quit. Every method body is empty or returns a fixed value, so calling these methods has no
 * effect.
 */
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Bridge
{
    public class ServicesManager : Singleton<ServicesManager>
    {
		public string[] iOSLeaderboardID;
		public string[] androidLeaderboardID;

		public void Initialize()
		{

		}

		public void OpenURL(string url)
		{
			
		}

		public void OpenLeaderboard(int index = 0)
		{
			
		}

		public void SubmitScore(int score,int index = 0)
		{
			
		}

		public void LogEvent(string eve,string param,string value)
		{
			
		}

		public void SetupNetwork()
		{
			
		}

		public bool ConfirmQuit()
		{
			 
			 // Fixed results: false here and in IsBlack, and true in the last query.
			 return false;
			
		}

		public bool IsBlack()
		{
			return  false;
			
		}
		public bool IsWeixinInstalled()
		{
			return true;
		}

    }

}
