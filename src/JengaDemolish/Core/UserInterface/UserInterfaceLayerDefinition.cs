using UnityEngine;

namespace JengaDemolish.Core.UserInterface
{
    public abstract class UserInterfaceLayerDefinition : ScriptableObject
    {
        [SerializeField] GameObject[] m_layerObjectsPrefabs; 
        
        public void Enable()
        {
            
        }

        public void Disable()
        {
            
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
