/*
 * Shows the end-of-level screen when the level state observer reports a win or a defeat. Each
 * handler sets the matching UIManager flag and stops touch registration. It then turns the
 * interface on and opens the layer for that result.
 */
using UnityEngine;
using JengaDemolish.Core.GamePlay;
using JengaDemolish.Core.UnityExtensions;
using JengaDemolish.Core.UserInput;

namespace JengaDemolish.Core.UserInterface
{
    public class EndOfLevelIndicator : MonoBehaviourSingletone<EndOfLevelIndicator>
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            LevelStateObserver.GetInstance().OnDefeat += EnableDefeatLayer;
            LevelStateObserver.GetInstance().OnWin += EnableWonLayer;
        }

        private void EnableDefeatLayer()
        {
            UIManager.isShowLossLevelUI = true;
            OneTouchObserver.GetInstance().StopRegistratingTouches();
            // EnableUserInterface clears every layer, so it has to run before EnableLayer;
            // otherwise the result layer would be destroyed right after it is created.
            UserInterfaceDispatcher.GetInstance().EnableUserInterface();
            UserInterfaceDispatcher.GetInstance().EnableLayer<DefeatLayerDefinition>();
        }

        private void EnableWonLayer()
        {
            UIManager.isShowCompleteLevelUI = true;
            OneTouchObserver.GetInstance().StopRegistratingTouches();
            UserInterfaceDispatcher.GetInstance().EnableUserInterface();
            UserInterfaceDispatcher.GetInstance().EnableLayer<WonLayerDefinition>();
        }
    }
}
