using UnityEngine;

namespace JengaDemolish.Core.GamePlay
{
    // The outline is drawn by the renderer while this component is enabled.
    public class Outlines : MonoBehaviour
    {
    }
}
