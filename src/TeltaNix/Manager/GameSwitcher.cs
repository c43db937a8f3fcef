/*
 * Shows or hides its GameObject at Start by the DALDANOManager setting for its type, and leaves it
 * unchanged when no instance exists.
 */
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Manager {

    public class GameSwitcher : MonoBehaviour {
        public SwitcherType type;

        void Start () {
            if (Singleton<DALDANOManager>.IsInstanceExists) {
                gameObject.SetActive(Singleton<DALDANOManager>.instance.IsOn(type));
            }
        }
    }
}
