/*
 * Turns on the outline of a white block while the mover drags it and turns it off when the move
 * ends. The handlers are attached in OnEnable and removed in OnDisable. The block outlined at the
 * start is remembered for the end event.
 */
using UnityEngine;
using JengaDemolish.Core.GamePlay;

namespace JengaDemolish.Core.UserInterface
{
	public class WhiteBlockMovingOutliner : MonoBehaviour
	{
        [SerializeField] WhiteBlockOnXZPlaneMover m_whiteBlockMover;
        private Outlines m_currentMovableWhiteBlockOutline;
		
		void OnEnable()
        {
            m_whiteBlockMover.OnMovingStarted += EnableOutlineOfWhiteBlock;
            m_whiteBlockMover.OnMovingEnded += DisableOutlineOfWhiteBlock;
        }

        void OnDisable()
        {
            m_whiteBlockMover.OnMovingStarted -= EnableOutlineOfWhiteBlock;
            m_whiteBlockMover.OnMovingEnded -= DisableOutlineOfWhiteBlock;
        }

        private void EnableOutlineOfWhiteBlock(GameObject whiteBlock)
        {
            m_currentMovableWhiteBlockOutline = whiteBlock.GetComponent<Outlines>();
            m_currentMovableWhiteBlockOutline.enabled = true;
        }

        private void DisableOutlineOfWhiteBlock(GameObject whiteBlock)
        {
            // Uses the outline stored at the start rather than the argument, so an end event must
            // follow a start event.
            m_currentMovableWhiteBlockOutline.enabled = false;
        }
	}
}
