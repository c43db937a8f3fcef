/*
 * Switches the scene's UI on and off and opens or closes individual layers of it. On enable it
 * caches the Canvas and EventSystem objects and loads all layer definition assets from a Resources
 * folder. EnableUserInterface activates both objects and clears every layer. EnableLayer and
 * DisableLayer then act on the first definition that matches a requested type.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using JengaDemolish.Core.UnityExtensions;

namespace JengaDemolish.Core.UserInterface
{
    public class UserInterfaceDispatcher : MonoBehaviourSingletone<UserInterfaceDispatcher>
    {
        /// <summary>
        /// Resources-relative folder for layer definitions; when it is left empty, the default
        /// constant is used.
        /// </summary>
        [SerializeField] private string m_pathToLayersDefinitionsFolder;
        
        private GameObject m_canvasObject;
        private GameObject m_eventSystemObject;
        private UserInterfaceLayerDefinition[] m_layersDefinitions;
        
        private const string m_defaultPathToLayersDefinitionsFolder = "UserInterfaceLayersDefinitions";

        protected override void OnEnable()
        {
            base.OnEnable();
            FindUserInterfaceObjects();
        }

        private void FindUserInterfaceObjects()
        {
            FindUserInterfaceEnablerObjects();
            FindUserInterfaceLayersDefinitions();
        }

        private void FindUserInterfaceLayersDefinitions()
        {
            UserInterfaceLayersDefinitionsLoader loader =
                new UserInterfaceLayersDefinitionsLoader(
                    string.IsNullOrEmpty(m_pathToLayersDefinitionsFolder) ? m_defaultPathToLayersDefinitionsFolder : m_pathToLayersDefinitionsFolder);
            m_layersDefinitions = loader.LoadLayers();
        }

        private void FindUserInterfaceEnablerObjects()
        {
            // FindObjectOfType returns only active objects by default, so these references are
            // taken while the objects are active and kept after they are later deactivated.
            m_canvasObject = GameObject.FindObjectOfType<Canvas>().gameObject;
            m_eventSystemObject = GameObject.FindObjectOfType<EventSystem>().gameObject;
        }

        public void EnableUserInterface()
        {
            // A destroyed Canvas compares equal to null in Unity, which triggers a fresh search,
            // for example after a scene reload.
            if(m_canvasObject == null)
            {
                FindUserInterfaceEnablerObjects();
            }
            m_canvasObject.SetActive(true);
            m_eventSystemObject.SetActive(true);
            // Destroys the instances of all layers, so a following EnableLayer starts from an
            // empty canvas.
            foreach(UserInterfaceLayerDefinition definition in m_layersDefinitions)
            {
                definition.Disable();
            }
        }

        public void DisableUserInterface()
        {
            if (m_canvasObject == null)
            {
                FindUserInterfaceEnablerObjects();
            }
            m_canvasObject.SetActive(false);
            m_eventSystemObject.SetActive(false);
        }

        public void EnableLayer<TypeOfLayerDefinition>()
        {
            foreach(UserInterfaceLayerDefinition definition in m_layersDefinitions)
            {
                // Matching uses "is", so a definition derived from the requested type also
                // matches. Only the first match in load order is affected.
                if(definition is TypeOfLayerDefinition)
                {
                    definition.Enable();
                    return;
                }
            }
            Debug.LogError("Can't find " + typeof(TypeOfLayerDefinition).Name);
        }

        public void DisableLayer<TypeOfLayerDefinition>()
        {
            foreach (UserInterfaceLayerDefinition definition in m_layersDefinitions)
            {
                if (definition is TypeOfLayerDefinition)
                {
                    definition.Disable();
                    return;
                }
            }
            Debug.LogError("Can't find " + typeof(TypeOfLayerDefinition).Name);
        }
    }
}
