/*
 * Judges the level each frame until it ends by scanning every collider. The level is won when at
 * least one white block exists and all white blocks have fallen, and lost when a coloured movable
 * block has fallen. The first frame with a result raises OnWin or OnDefeat, and checking then
 * stops.
 */
using System;
using UnityEngine;
using JengaDemolish.Core.UnityExtensions;

namespace JengaDemolish.Core.GamePlay
{
    public class LevelStateObserver : MonoBehaviourSingletone<LevelStateObserver>
    {
        public event Action OnWin;
        public event Action OnDefeat;

        private bool m_isLevelEnded;

        void Update()
        {
            if (m_isLevelEnded)
            {
                return;
            }
            GameSettings settings = GameSettings.GetInstance();
            bool hasWhiteBlocks = false;
            bool isEveryWhiteBlockFallen = true;
            bool isColouredBlockFallen = false;
            foreach (Collider block in FindObjectsOfType<Collider>())
            {
                int layer = block.gameObject.layer;
                if (layer == settings.MovingWhiteBlockLayerIndex || settings.WhiteBlocksLayers.Contains(layer))
                {
                    hasWhiteBlocks = true;
                    // A block on the moving-white layer counts as not fallen, so no win is counted
                    // while any block is on that layer.
                    isEveryWhiteBlockFallen &= layer != settings.MovingWhiteBlockLayerIndex && HasFallen(block);
                }
                else if (settings.MovableObjectsLayers.Contains(layer) && HasFallen(block))
                {
                    isColouredBlockFallen = true;
                }
            }
            bool isWon = hasWhiteBlocks && isEveryWhiteBlockFallen;
            // If both outcomes happen in the same frame, only OnWin fires. The level ends even
            // when no handler is attached.
            m_isLevelEnded = isWon || isColouredBlockFallen;
            if (isWon && OnWin != null)
            {
                OnWin();
            }
            if (!isWon && isColouredBlockFallen && OnDefeat != null)
            {
                OnDefeat();
            }
        }

        private bool HasFallen(Collider block)
        {
            // A block has fallen when a ray cast straight down from its position, with no length
            // limit, hits nothing.
            return !Physics.Raycast(block.transform.position, Vector3.down);
        }
    }
}
