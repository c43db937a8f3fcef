/*
 * Shares one instance per subclass: the most recently enabled one, or, when the stored one is gone
 * or disabled, whatever FindObjectOfType returns, which can be null.
 */
using UnityEngine;

namespace JengaDemolish.Core.UnityExtensions
{
    public abstract class MonoBehaviourSingletone<T> : MonoBehaviour where T : MonoBehaviourSingletone<T>
    {
        private static T s_instance;

        public static T GetInstance()
        {
            if (s_instance == null || !s_instance.enabled)
            {
                s_instance = FindObjectOfType<T>();
            }
            return s_instance;
        }

        protected virtual void OnEnable()
        {
            s_instance = (T)this;
        }
    }
}
