/*
 * Plain data record pairing a sprite and text label with a float value.
 */
using System;
using UnityEngine;

namespace TeltaNix.Shop
{
    /// <summary>
    /// Lets Unity serialize instances embedded in serialized fields and show them in the Inspector.
    /// </summary>
    [Serializable]
    public class Attribute
    {
        public Sprite sprite;
        public string label;
        public float value;
    }
}
