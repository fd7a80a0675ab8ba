/*
 * When "UpgradeButton" is pressed, passes the text typed into InputField to ChangeStateTool.Apply;
 * on success it shows the splash and clears the field, and on failure it shows an error.
 */
using System;
using Assets.Game.Core;
using Assets.Game.Tools;
using Assets.Game.UI.Frames.Base;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class ChangeStateFrame : FrameBase
    {
        [Mapping]
        public InputField InputField;

        [Mapping]
        public TextMeshProUGUI ErrorText;

        protected override void OnFrameRefresh()
        {
            ErrorText.enabled = false;
        }

        public override void OnButtonClick(Button button)
        {
            base.OnButtonClick(button);

            switch (button.name)
            {
                case "UpgradeButton":
                    ErrorText.enabled = false;
                    try
                    {
                        ChangeStateTool.Apply(InputField.text);
                        FrameCanvasSystem.Instanse.ShowSplash();

                        InputField.text = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        ErrorText.enabled = true;
                        // Any exception shows the error; only the message "Invalid code" is shown
                        // as is, and every other failure reads "Invalid key".
                        ErrorText.text = ex.Message == "Invalid code" ? ex.Message : "Invalid key";
                    }
                    break;
            }
        }
    }
}
