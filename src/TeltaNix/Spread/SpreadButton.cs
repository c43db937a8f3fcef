/*
 * Hooks the first Button on this object or its children to View, which plays a sound effect and
 * then calls spreadManager.DoView, each only when it is available.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Manager;
using TeltaNix.Audio;

namespace TeltaNix.Spread
{
	public class SpreadButton : MonoBehaviour
	{
        protected virtual void Start()
        {
            Button btn = GetComponentInChildren<Button>();
            if(btn != null){
                btn.onClick.AddListener(View);
            }
        }

        public void View()
        {
            if(AudioPlayer.IsInstanceExists){
                AudioPlayer.instance.PlaySFX();
            }

            if(DALDANOManager.spreadManager != null){
                DALDANOManager.spreadManager.DoView();
            }
        }
	}
}
