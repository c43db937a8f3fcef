/*
 * Waits for the static GameStarted event and then loads the play scene named by
 * DALDANOManager.gameScene, doing nothing if no DALDANOManager exists; the handler is attached only
 * while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TeltaNix.Manager;
using TeltaNix.Audio;
using TeltaNix.Utils;

namespace TeltaNix
{
	public class DummyMain : MonoBehaviour
	{
		protected virtual void Start()
		{
		}

		protected virtual void OnEnable()
		{
			GameEvent.GameStarted += OnGameStarted;
		}

		protected virtual void OnDisable()
		{
			GameEvent.GameStarted -= OnGameStarted;
		}	

		protected virtual void OnGameStarted()
		{
			EnterGame();
		}

		private void EnterGame()
		{
			if (DALDANOManager.IsInstanceExists)
			{
				// Load the game play scene named `gameScene`. 
				SceneManager.LoadScene(DALDANOManager.instance.gameScene);
			}
		}

	}
}
