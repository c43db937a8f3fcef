/*
 * Destroys the GameObject of every component of the given type found under root, root itself
 * included; the objects go away at the end of the frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Manager;
using TeltaNix.Audio;

namespace TeltaNix.Utils
{
	public class UITools : MonoBehaviour
	{
        public static void RemoveChildrenByType(Transform root, Type child)
        {
            foreach(Component button in root.GetComponentsInChildren(child)){
                GameObject.Destroy(button.gameObject);
            }
        }
	}
}
