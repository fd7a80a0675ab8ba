using Assets.Game.Tools;
using Assets.Game.UI.Frames.Base;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    /// <summary>
    /// First-run tutorial. Its button marks it as shown and goes on to the level map.
    /// </summary>
    public class TutorFrame : FrameBase
    {
        protected override void OnFrameRefresh()
        {
            FirebaseTool.OnTutorialOpened();
        }

        public override void OnButtonClick(Button button)
        {
            base.OnButtonClick(button);

            switch (button.name)
            {
                case "NextButton":
                    GamePrefs.FirstTutorShowed();
                    FirebaseTool.OnTutorialShowed();
                    GamePrefs.CheckSelectedLevel();
                    FrameCanvasSystem.Instanse.ShowLevels();
                    break;
            }
        }
    }
}
