/*
 * Lets the player drag a block across a horizontal plane with one finger. When the raycaster
 * reports a touch that began on a collider whose layer is in the white-blocks mask, StartMoving
 * stores the block, its grab offset and its layer. It then moves the block to the moving-block
 * layer and subscribes to the touch observer. Each move places the block where the finger's ray
 * meets the plane, and the touch's end restores the layer and unsubscribes. Only one block moves
 * at a time.
 */
using System;
using UnityEngine;
using JengaDemolish.Core.UnityExtensions;
using JengaDemolish.Core.UserInput;

namespace JengaDemolish.Core.GamePlay
{
    public class WhiteBlockOnXZPlaneMover : MonoBehaviour
    {
        public event Action<GameObject> OnMovingStarted;
        public event Action<GameObject> OnMovingEnded;

        private GameObject m_movingBlock;
        private int m_movingBlockLayer;
        private Vector3 m_grabOffset;

        void OnEnable()
        {
            CurrentFrameControlTouchRaycaster.GetInstance().OnNewControlTouchBeingProcessed += StartMoving;
        }

        private void StartMoving(RaycastHit raycastedControlTouchBeginning, bool isControlTouchBeginningRaycastedOnObject)
        {
            if (m_movingBlock != null || !isControlTouchBeginningRaycastedOnObject ||
                !GameSettings.GetInstance().WhiteBlocksLayers.Contains(raycastedControlTouchBeginning.collider.gameObject.layer))
            {
                return;
            }
            m_movingBlock = raycastedControlTouchBeginning.collider.gameObject;
            Vector3 touchPoint;
            // The offset keeps the grabbed point under the finger: a block at (2,1,0) touched at
            // (1.5,1,0) gives (0.5,0,0). If the ray misses the plane, the offset is zero and the
            // block's centre jumps to the touch.
            m_grabOffset = FindTouchPointOnBlockPlane(Input.GetTouch(0).position, out touchPoint) ? m_movingBlock.transform.position - touchPoint : Vector3.zero;
            m_movingBlockLayer = m_movingBlock.layer;
            m_movingBlock.layer = GameSettings.GetInstance().MovingWhiteBlockLayerIndex;
            OneTouchObserver.GetInstance().OnTouchMove += MoveBlock;
            OneTouchObserver.GetInstance().OnTouchEnd += EndMoving;
            if (OnMovingStarted != null)
            {
                OnMovingStarted(m_movingBlock);
            }
        }

        private void MoveBlock(Touch movedTouch)
        {
            Vector3 touchPoint;
            if (FindTouchPointOnBlockPlane(movedTouch.position, out touchPoint))
            {
                m_movingBlock.transform.position = touchPoint + m_grabOffset;
            }
        }

        private void EndMoving()
        {
            OneTouchObserver.GetInstance().OnTouchMove -= MoveBlock;
            OneTouchObserver.GetInstance().OnTouchEnd -= EndMoving;
            GameObject movedBlock = m_movingBlock;
            m_movingBlock = null;
            movedBlock.layer = m_movingBlockLayer;
            if (OnMovingEnded != null)
            {
                OnMovingEnded(movedBlock);
            }
        }

        private bool FindTouchPointOnBlockPlane(Vector2 screenPosition, out Vector3 touchPoint)
        {
            Ray ray = Camera.main.ScreenPointToRay(screenPosition);
            float distance;
            // The plane has an upward normal through the block's current centre, so dragging never
            // changes the block's height.
            bool isFound = new Plane(Vector3.up, m_movingBlock.transform.position).Raycast(ray, out distance);
            touchPoint = ray.GetPoint(distance);
            return isFound;
        }
    }
}
