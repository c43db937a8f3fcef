/*
 * Loads every layer definition asset, including subclasses, from the given folder under a
 * Resources directory.
 */
using UnityEngine;

namespace JengaDemolish.Core.UserInterface
{
    public class UserInterfaceLayersDefinitionsLoader
    {
        private string m_nameOfLayersResourceFolder;

        public UserInterfaceLayersDefinitionsLoader(string nameOfLayersResourceFolder)
        {
            m_nameOfLayersResourceFolder = nameOfLayersResourceFolder;
        } 

        public UserInterfaceLayerDefinition[] LoadLayers()
        {
            // Returns an empty array when the folder holds no matching assets.
            return Resources.LoadAll<UserInterfaceLayerDefinition>(m_nameOfLayersResourceFolder);
        }
    }
}
