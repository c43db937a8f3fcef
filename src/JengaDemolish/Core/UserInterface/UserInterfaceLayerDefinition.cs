/*
 * Describes one UI layer as an asset that lists prefabs. Enable instantiates each prefab under the
 * scene's Canvas and remembers the copies; Disable destroys those copies and forgets them. The
 * empty subclasses let the dispatcher pick a layer by type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JengaDemolish.Core.UserInterface
{
    public abstract class UserInterfaceLayerDefinition : ScriptableObject
    {
        [SerializeField] GameObject[] m_layerObjectsPrefabs; 
        /// <summary>
        /// The instance list lives on the asset object, so it persists between Enable and Disable.
        /// Calling Enable twice adds a second set, and Disable removes every set tracked.
        /// </summary>
        private List<GameObject> m_layerObjects = new List<GameObject>();
        
        public void Enable()
        {
            Transform canvas = Object.FindObjectOfType<Canvas>().transform;
            foreach (GameObject prefab in m_layerObjectsPrefabs)
            {
                m_layerObjects.Add(Instantiate(prefab, canvas));
            }
        }

        public void Disable()
        {
            foreach (GameObject layerObject in m_layerObjects)
            {
                // Skips instances already destroyed elsewhere, which Unity reports as null.
                if (layerObject != null)
                {
                    Destroy(layerObject);
                }
            }
            m_layerObjects.Clear();
        }
    }

    [CreateAssetMenu(fileName = "DefeatLayerDefinition", menuName = "UserInterfaceLayerDefinitions/DefeatLayerDefinition", order = 2)]
    public class DefeatLayerDefinition : UserInterfaceLayerDefinition
    {
        
    }

    [CreateAssetMenu(fileName = "WonLayerDefinition", menuName = "UserInterfaceLayerDefinitions/WonLayerDefinition", order = 2)]
    public class WonLayerDefinition : UserInterfaceLayerDefinition
    {
        
    }
}
