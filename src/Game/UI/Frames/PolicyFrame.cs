/*
 * Handles the policy prompt: accepting records the acceptance in GamePrefs, notifies FirebaseTool
 * and opens the splash screen, while declining quits the application.
 */
using Assets.Game.UI.Frames.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class PolicyFrame : FrameBase
    {
        public override void OnButtonClick(Button button)
        {
            base.OnButtonClick(button);

            switch (button.name)
            {
                case "AcceptButton":
                    Game.Tools.GamePrefs.IsPolicyAccepted = true;
                    Game.Tools.FirebaseTool.OnPolicyAccepted();
                    FrameCanvasSystem.Instanse.ShowSplash();
                    break;
                case "DeclineButton":
                    Application.Quit();
                    break;
            }
        }
    }
}
