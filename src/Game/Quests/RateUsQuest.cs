/*
 * Defines the one-off quest that asks the player to rate the game. Execute opens the store page
 * and then reports through the shared QuestsState, which marks the quest executed and refreshes
 * the quest frame. Completion equals having executed, and no new instance can be created after
 * Index 0.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Game.Quests
{
    public class RateUsQuest : QuestBase
    {
        public override SpecState GetPotionType()
        {
            // First rate-us quest grants a rainbow (multicolour) ball, later ones a teleport.
            return Index == 0 ? SpecState.Multy : SpecState.Teleport;
        }

        public override int CalcPoints()
        {
            return 400;
        }

        public override QuestType GetQuestType()
        {
            return QuestType.RateUs;
        }

        public override bool IsCompleted()
        {
            return IsExecuted;
        }

        public override bool IsExecutable()
        {
            return true;
        }

        public override bool IsCreatable()
        {
            // Only the first instance can ever be created; later indices are refused before the
            // base check runs.
            if (Index > 0)
                return false;

            return base.IsCreatable();
        }

        public override DateTime GetNextQuestTime()
        {
            // Three days after the previous completion.
            return PrevCompletedDate.AddDays(3);
        }

        public override string GetExecuteText()
        {
            return TranslateHelper.GetTextValue("Quest_RateUsExecute");
        }

        public override string GetText()
        {
            return TranslateHelper.GetTextValue("Quest_RateUs");
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Stats_RateUS");
        }

        public override void Execute()
        {
            // The store app URI is tried first, and the web page is used if that throws. Failures
            // of both are swallowed.
            try
            {
                Application.OpenURL("market://details?id=com.weltelin.neonballs");
            }
            catch
            {
                try
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.weltelin.neonballs");
                }
                catch
                {
                }
            }

            // Reached whether or not a page opened, so the quest counts as executed either way.
            QuestPrefs.GetQuestsState().OnRateUs();
        }
    }
}
