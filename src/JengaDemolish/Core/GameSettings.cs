/*
 * Holds project-wide layer masks, a layer index and a particle system prefab as one settings asset
 * that any code can reach through GetInstance. GetInstance loads the asset from the Resources
 * "Settings" folder on first use and caches it in a static field. The read-only properties return
 * the values set in the inspector.
 */
using UnityEngine;

namespace JengaDemolish.Core
{
    [CreateAssetMenu(fileName = "GameSettings", menuName = "Settings/GameSettings", order = 1)]
    public class GameSettings : ScriptableObject
    {
        /// <summary>
        /// Cached asset; stays null until a load finds exactly one settings object.
        /// </summary>
        private static GameSettings s_instance;
        [SerializeField] private LayerMask m_cameraMovingLayers;
        [SerializeField] private LayerMask m_movableObjectsLayers;
        [SerializeField] private LayerMask m_staticObjectsLayers;
        [SerializeField] private LayerMask m_whiteBlocksLayers;
        [SerializeField] private int m_movingWhiteBlockLayerIndex;
        [SerializeField] private ParticleSystem m_explosiveTNTParticleSystem;

        public static GameSettings GetInstance()
        {
            // With zero or several assets found, the error is logged and null is returned. Nothing
            // is cached, so the next call searches again.
            if (s_instance == null)
            {
                // Resources.LoadAll scans the "Settings" path inside any Resources folder, so the
                // asset must be placed there to be found.
                GameSettings[] gameSettingsObjects = Resources.LoadAll<GameSettings>("Settings");
                if (gameSettingsObjects.Length != 1)
                {
                    Debug.LogError("There are cannot be more than 1 or 0 game settings object!");
                }
                else
                {
                    s_instance = gameSettingsObjects[0];
                }
            }
            return s_instance;
        }

        public LayerMask CameraMovingLayers
        {
            get
            {
                return m_cameraMovingLayers;
            }
        }
        public LayerMask MovableObjectsLayers
        {
            get
            {
                return m_movableObjectsLayers;
            }
        }
        public LayerMask WhiteBlocksLayers
        {
            get
            {
                return m_whiteBlocksLayers;
            }
        }
        public LayerMask StaticObjectsLayers
        {
            get
            {
                return m_staticObjectsLayers;
            }
        }
        public int MovingWhiteBlockLayerIndex
        {
            get
            {
                return m_movingWhiteBlockLayerIndex;
            }
        }
        public ParticleSystem ExplosiveTNTParticleSystem
        {
            get
            {
                return m_explosiveTNTParticleSystem;
            }
        }
    }
}
