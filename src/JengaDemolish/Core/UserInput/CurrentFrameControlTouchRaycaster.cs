/*
 * Only on the frame the first touch begins, and only when a listener exists, casts a ray from the
 * main camera through that touch. It hands listeners the hit and whether anything was hit; the hit
 * holds default values when nothing was hit.
 */
using System;
using UnityEngine;
using JengaDemolish.Core.UnityExtensions;

namespace JengaDemolish.Core.UserInput
{
    public class CurrentFrameControlTouchRaycaster : MonoBehaviourSingletone<CurrentFrameControlTouchRaycaster>
    {
        public event Action<RaycastHit, bool> OnNewControlTouchBeingProcessed;

        void Update()
        {
            if (Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Began || OnNewControlTouchBeingProcessed == null)
            {
                return;
            }
            RaycastHit hit;
            bool isRaycastedOnObject = Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(0).position), out hit);
            OnNewControlTouchBeingProcessed(hit, isRaycastedOnObject);
        }
    }
}
