/*
 * Rotates the camera horizontally while the player drags a touch that began on empty space or on
 * an object in a camera-moving layer. Each new control touch from the raycaster decides whether to
 * attach handlers to the touch observer's move and end events. The end handler detaches both, so
 * rotation lasts for that one touch only.
 */
using UnityEngine;
using JengaDemolish.Core.GamePlay;
using JengaDemolish.Core.UnityExtensions;

namespace JengaDemolish.Core.UserInput
{
    [RequireComponent(typeof(AroundPointHorizontalAxisObjectRotator))]
    public class CameraRotationUserControl : MonoBehaviour
    {
        private AroundPointHorizontalAxisObjectRotator m_aroundPointHorizontalAxisCameraRotator;
        private LayerMask m_cameraMovingLayers;

        void OnEnable()
        {
            m_aroundPointHorizontalAxisCameraRotator = GetComponent<AroundPointHorizontalAxisObjectRotator>();
            m_cameraMovingLayers = GameSettings.GetInstance().CameraMovingLayers;
            // Through this subscription, the start of every control touch passes through
            // DefineCameraRotationState.
            CurrentFrameControlTouchRaycaster.GetInstance().OnNewControlTouchBeingProcessed += DefineCameraRotationState;
        }

        private void RotateCamera(Touch movedTouch)
        {
            // Only the horizontal drag delta since the last frame, in screen pixels, is passed on;
            // vertical movement is ignored.
            m_aroundPointHorizontalAxisCameraRotator.MakeRotation(movedTouch.deltaPosition.x);
        }

        private void DefineCameraRotationState(RaycastHit raycastedControlTouchBeginning, bool isControlTouchBeginningRaycastedOnObject)
        {
            // The miss test comes first, so the collider of an empty hit is never read.
            if (!isControlTouchBeginningRaycastedOnObject ||
                m_cameraMovingLayers.Contains(raycastedControlTouchBeginning.collider.gameObject.layer))
            {
                OneTouchObserver.GetInstance().OnTouchMove += RotateCamera;
                OneTouchObserver.GetInstance().OnTouchEnd += StopCameraRotating;
            }
        }

        /// <summary>
        /// Removing both handlers stops later touches from rotating the camera unless a new control
        /// touch qualifies again.
        /// </summary>
        private void StopCameraRotating()
        {
            OneTouchObserver.GetInstance().OnTouchMove -= RotateCamera;
            OneTouchObserver.GetInstance().OnTouchEnd -= StopCameraRotating;
        }
    }
}
