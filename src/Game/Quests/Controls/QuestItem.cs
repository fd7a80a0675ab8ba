/*
 * Fills one quest row and forwards its button clicks to the quest. SetQuest chooses the visible
 * button, the reward display, the texts and the row height, and QuestContainer reads that height
 * to place the rows.
 */
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Quests.Controls
{
    public class QuestItem : MonoBehaviour
    {
        private Quests.Base.QuestBase _quest;
        public TextMeshProUGUI XpCountText;
        public TextMeshProUGUI QuestTitle;
        public TextMeshProUGUI QuestText;
        public TextMeshProUGUI DoneText;
        public Button ExecuteButton;
        public Button CompleteButton;
        public TextMeshProUGUI ExecuteText;
        public RectTransform Background;
        public Image[] Potions;

        public void SetQuest(Quests.Base.QuestBase quest)
        {
            _quest = quest;

            // Both buttons are hidden first, because QuestContainer reuses rows for different
            // quests.
            ExecuteButton.gameObject.SetActive(false);
            CompleteButton.gameObject.SetActive(false);

            // The complete button takes priority over the execute button; a quest that is neither
            // completed nor executable shows no button.
            if (quest.IsCompleted())
            {
                CompleteButton.gameObject.SetActive(true);
            }
            else if (quest.IsExecutable())
            {
                ExecuteButton.gameObject.SetActive(true);
            }

            var potion = quest.GetPotionType();
            XpCountText.enabled = false;

            for (int i = 0; i < Potions.Length; i++)
            {
                Potions[i].enabled = false;
            }

            switch (potion)
            {
                case SpecState.None:
                    XpCountText.enabled = true;
                    XpCountText.text = quest.CalcPoints().ToString();
                    XpCountText.color = quest.IsCompleted()
                            ? new Color(219.0f / 255, 141.0f / 255, 0)
                            : new Color(149.0f / 255, 137.0f / 255, 119.0f / 255);
                    break;
                case SpecState.Multy:
                    // Multy uses slot 3, while other states index Potions by their enum value.
                    // Potions therefore needs at least four entries, in an order that matches
                    // SpecState.
                    Potions[3].enabled = true;
                    break;
                default:
                    Potions[(int) potion].enabled = true;
                    break;
            }

            DoneText.text = TranslateHelper.GetTextValue("Quest_Done");
            QuestTitle.text = quest.GetTitle();
            QuestText.text = quest.GetText();
            ExecuteText.text = quest.GetExecuteText();
            // Rows without a button are 116 high and centered; rows with a button are 200 high and
            // shifted down 42.
            if (!ExecuteButton.gameObject.activeSelf && !CompleteButton.gameObject.activeSelf)
            {
                Background.sizeDelta = new Vector2(Background.sizeDelta.x, 116); 
                Background.transform.localPosition = new Vector3(0, 0, 0); 
            }
            else
            {
                Background.sizeDelta = new Vector2(Background.sizeDelta.x, 200); 
                Background.transform.localPosition = new Vector3(0, -42, 0); 
            }

            gameObject.transform.localRotation = Quaternion.identity;
        }

        public void OnExecuteClick()
        {
            if (UI.Frames.FrameCanvasSystem.IsBlocked)
            {
                return;
            }
            _quest.Execute();
            AudioAccess.PlaySound(SoundType.MechTick);
        }

        public void OnCompleteClick()
        {
            if (UI.Frames.FrameCanvasSystem.IsBlocked)
            {
                return;
            }
            // QuestsFrame is notified only after Complete has paid the reward and saved the quest.
            _quest.Complete();
            UI.QuestsFrame.Instance.OnQuestChanged();
        }
    }
}
