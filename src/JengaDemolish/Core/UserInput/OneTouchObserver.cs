/*
 * Reports the first touch to listeners each frame: a Moved phase as a move carrying the touch, and
 * an Ended or Canceled phase as an end. Began and Stationary phases report nothing. After
 * StopRegistratingTouches nothing more is reported, and nothing in this class turns reporting back
 * on.
 */
using System;
using UnityEngine;
using JengaDemolish.Core.UnityExtensions;

namespace JengaDemolish.Core.UserInput
{
    public class OneTouchObserver : MonoBehaviourSingletone<OneTouchObserver>
    {
        public event Action<Touch> OnTouchMove;
        public event Action OnTouchEnd;

        private bool m_isRegistratingTouches = true;

        void Update()
        {
            if (!m_isRegistratingTouches || Input.touchCount == 0)
            {
                return;
            }
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved && OnTouchMove != null)
            {
                OnTouchMove(touch);
            }
            else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && OnTouchEnd != null)
            {
                OnTouchEnd();
            }
        }

        public void StopRegistratingTouches()
        {
            m_isRegistratingTouches = false;
        }
    }
}
