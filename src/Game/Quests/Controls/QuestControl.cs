/*
 * Shows how many active quests are completed and waiting for their reward. While that count is
 * above zero, it subscribes to GameTime ticks, and OnTick alternates the count's color between the
 * active and inactive tick colors. With nothing to claim, or when disabled, it unsubscribes.
 */
using Assets.Game.Core;
using Assets.Game.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Quests.Controls
{
    public class QuestControl : MonoBehaviour, ITick
    {
        public static QuestControl LastQuestControl;

        public TMPro.TextMeshProUGUI CountText;
        public Image QuestImg;

        private int _count = 0;

        private void OnEnable()
        {
            LastQuestControl = this;
            RefreshQuests();
        }

        private void OnDisable()
        {
            GameTime.TickUnSubscribe(this);
        }
        public void RefreshQuests()
        {
            _count = 0;
            var quests = QuestPrefs.GetQuestsState().GetQuests();
            foreach (var quest in quests)
            {
                if (quest.IsActive)
                {
                    if (quest.IsCompleted())
                    {
                        _count++;
                    }
                }
            }

            CountText.text = _count.ToString();
            // The color is reset first, so a refresh that unsubscribes does not leave the text in
            // the active color.
            CountText.color = ColorTool.NotActiveTickColor;
            if (_count > 0)
            {
                GameTime.TickSubscribe(this);
            }
            else
            {
                GameTime.TickUnSubscribe(this);
            }
        }

        public void OnTick(bool isTick)
        {
            if (isTick)
            {
                CountText.color = ColorTool.ActiveTickColor;
            }
            else
            {
                CountText.color = ColorTool.NotActiveTickColor;
            }
        }
    }
}
