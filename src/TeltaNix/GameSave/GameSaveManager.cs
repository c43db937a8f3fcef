/*
 * Owns the GameSave for this scene object and ties it to the object's lifetime. Awake builds a
 * fresh save and loads the encrypted file over it. Start fills in a player id from the device
 * identifier when none was loaded and records today's login, and OnDestroy writes everything back.
 * The Get accessors forward to the GameSave and need Awake to have run; only playerId and noAds
 * handle a missing save.
 */
using System;
using UnityEngine;

namespace TeltaNix.GameSave
{
    public class GameSaveManager : MonoBehaviour
    {
        [NonSerialized] private GameSave gameSave;
        [NonSerialized] private IDataSaver dataSaver;

        public static event Action OnDataSaved;

        public string playerId{
            get{
                if (gameSave == null){
                    return string.Empty;
                }

                return gameSave.playerId;
            }
        }

        public bool noAds {
            get {
                if (gameSave == null)
                {
                    return false;
                }

                return gameSave.noAds;
            }

            set {
                if (gameSave == null)
                {
                    return;
                }

                gameSave.noAds = value;

                // A change to no-ads is written to disk at once rather than waiting for OnDestroy,
                // and OnDataSaved fires as with any other save.
                SaveData();
            }
        }

        protected void Awake()
        {
            gameSave = new GameSave();
            dataSaver = new EncryptedJsonSaver();
            dataSaver.Load(gameSave);
        }

        void Start()
        {
            if (playerId.Equals(string.Empty))
            {
                gameSave.playerId = GetPlayerId();
            }

            GetPlayerLog().Log();
        }

        protected void OnDestroy()
        {
            SaveData();
        }

        public PlayerLog GetPlayerLog() {
            return gameSave.GetPlayerLog();
        }

        public UserPref GetUserPref(string key, float value = 0) {
            return gameSave.GetUserPref(key, value);
        }

        public ItemSave GetItemSave(string id)
        {
            return gameSave.GetItemSave(id);
        }

        public AchievementSave GetAchievementSave(string id)
        {
            return gameSave.GetAchievementSave(id);
        }

        public void SaveData()
        {
            dataSaver.Save(gameSave);

            // Checked for null because invoking an event with no subscribers would throw.
            if (GameSaveManager.OnDataSaved != null) {
                GameSaveManager.OnDataSaved();
            }
        }

        private string GetPlayerId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
