/*
 * Lays out one QuestItem per current quest in a scrolling column, reusing child objects and
 * creating more from the QuestItem prefab as needed. When no quest is current, it shows a
 * countdown to the nearest next-quest time, and Update calls RefreshQuests again when that
 * countdown runs out. Row heights come from each QuestItem's Background after SetQuest sets them,
 * so layout has to follow SetQuest.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Quests.Controls
{
    public class QuestContainer : MonoBehaviour
    {
        public RectTransform ScrollView;
        public Scrollbar ScrollBar;

        public GameObject QuestItem;

        public TMPro.TextMeshProUGUI TimerText;

        private RectTransform _rect;

        private bool _isTimerEnabled;
        private DateTime _timeToNextQuest;

        private void Update()
        {
            if (!_isTimerEnabled)
            {
                return;
            }

            var count = ConvertSecondsToInt((_timeToNextQuest - DateTime.Now).TotalSeconds);
            if (count > 0)
            {
                TimerText.text = QuestPrefs.GetTime(count);
            }
            else
            {
                RefreshQuests();
            }
        }

        /// <summary>
        /// Clamps before converting, because Convert.ToInt32 throws on values outside int. The wait
        /// until DateTime.MaxValue, which is used when no quest time qualifies, is far more than
        /// int.MaxValue seconds.
        /// </summary>
        private int ConvertSecondsToInt(double seconds)
        {
            if (seconds < int.MinValue)
            {
                seconds = int.MinValue;
            }
            if (seconds > int.MaxValue)
            {
                seconds = int.MaxValue;
            }
            return Convert.ToInt32(seconds);
        }

        public void RefreshQuests()
        {
            if (_rect == null)
            {
                _rect = gameObject.GetComponent<RectTransform>();
            }
            var quests = QuestPrefs.GetQuestsState().GetQuests();
            var childList = new List<RectTransform>();
            foreach (Transform child in gameObject.transform)
            {
                childList.Add(child.gameObject.GetComponent<RectTransform>());
            }
            
            var scale = GlobalTool.GetScale();
            // Extra children are never destroyed; those beyond the quest count are deactivated
            // below and reused later.
            while (childList.Count < quests.Length)
            {
                var child = Instantiate(QuestItem).transform;
                child.SetParent(gameObject.transform);
                child.transform.localPosition = Vector3.zero;
                child.localScale = new Vector3(1, 1*scale, 1); 
                childList.Add(child.gameObject.GetComponent<RectTransform>());
            }

            var space = 18 * scale;
            var size = 0f;

            for (var i = 0; i < childList.Count; i++)
            {
                var child = childList[i];
                if (quests.Length <= i)
                {
                    child.gameObject.SetActive(false);
                    continue;
                }

                TranslateHelper.Translate(child.gameObject);
                child.gameObject.SetActive(true);

                var questItem = child.gameObject.GetComponent<QuestItem>();
                questItem.SetQuest(quests[i]);

                // Total height adds each row's scaled background plus an 18*scale gap. For
                // example, rows of 200 and 116 at scale 1 give 218 + 134 = 352.
                size += questItem.Background.sizeDelta.y * scale + space;
            }

            for (var i = 0; i < childList.Count; i++)
            {
                if (!childList[i].gameObject.activeSelf)
                {
                    // Inactive children are dropped so that only shown rows get positions; i--
                    // keeps the index on the element that moved into this slot.
                    childList.RemoveAt(i);
                    i--;
                }
            }

            if (childList.Count > 0)
            {
                // The height never goes below 558, so a short list still fills that height.
                _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, Mathf.Max(558, size));

                // Rows are placed top down, starting 64 below the upper half-height; each step
                // moves by the row's scaled height plus the gap.
                var posY = _rect.sizeDelta.y / 2 - 32 - 32;
                foreach (var item in childList)
                {
                    var bgSize = item.GetComponent<QuestItem>().Background.sizeDelta;
                    item.localPosition = new Vector3(item.localPosition.x, posY, item.localPosition.z);
                    posY -= bgSize.y * scale + space;
                }

                TimerText.gameObject.SetActive(false);
                _isTimerEnabled = false;
            }
            else
            {
                _timeToNextQuest = DateTime.MaxValue;
                var allQuests = QuestPrefs.GetQuestsState().GetQuestsArray();
                foreach (var quest in allQuests)
                {
                    //исключаем максимально далекие даты
                    if (Math.Abs((DateTime.Now - quest.GetNextQuestTime()).TotalHours) > 1000)
                    {
                        continue;
                    }
                    if (_timeToNextQuest > quest.GetNextQuestTime())
                    {
                        _timeToNextQuest = quest.GetNextQuestTime();
                    }
                }

                TimerText.gameObject.SetActive(true);
                _isTimerEnabled = true;
            }

            // Setting 0 before 1 makes the final assignment a real change even when the value was
            // already 1. The bar is then shown only when the content is taller than 558.
            ScrollBar.value = 0;
            ScrollBar.value = 1;
            ScrollBar.Rebuild(CanvasUpdate.Layout);
            ScrollBar.gameObject.SetActive(_rect.sizeDelta.y > 558);
        }
    }
}
