/*
 * Tests a layer's bit in the mask; layer 8 checks the bit worth 256.
 */
using UnityEngine;

namespace JengaDemolish.Core.UnityExtensions
{
    public static class LayerMaskExtensions
    {
        public static bool Contains(this LayerMask layerMask, int layer)
        {
            return (layerMask.value & (1 << layer)) != 0;
        }
    }
}
