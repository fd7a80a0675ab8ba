/*
 * Quest to finish a chosen level with three stars, for a fixed 200 points. At creation,
 * ToObjectives stores the index of the first level with one or two stars. IsCompleted then checks
 * that level's star count, and Execute selects that level and starts the game.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;

namespace Assets.Game.Quests
{
    public class CompleteOnThreeStarsQuest : QuestBase
    {
        public override SpecState GetPotionType()
        {
            return SpecState.None;
        }

        public override int CalcPoints()
        {
            return BaseScoreCount;
        }

        public override QuestType GetQuestType()
        {
            return QuestType.ThreeStarsComplete;
        }

        public override bool IsCreatable()
        {
            // Creation also requires that such a level exists, which keeps OnCreate from storing
            // -1 when the quest is started through Load.
            return base.IsCreatable() && GetFirstNotThreeStars() != -1;
        }

        /// <summary>
        /// Scans star counts in level order. An entry of 0 ends the scan with -1, and the first
        /// entry below 3 is returned, so [3,2,0] gives 1 and [3,3,0] gives -1.
        /// </summary>
        private int GetFirstNotThreeStars()
        {
            var levels = GamePrefs.GetLevels();

            for (var i = 0; i < levels.Length; i++)
            {
                if (levels[i] == 0)
                {
                    return -1;
                }

                if (levels[i] < 3)
                {
                    return i;
                }
            }

            return -1;
        }

        public override bool IsCompleted()
        {
            var levels = GamePrefs.GetLevels();
            return levels[ToObjectives] == 3;
        }

        public override DateTime GetNextQuestTime()
        {
            return GetDefaultNextQuestTime();
        }

        public override bool IsExecutable()
        {
            return true;
        }

        public override string GetExecuteText()
        {
            return TranslateHelper.GetTextValue("Menu_Play");
        }

        public override string GetText()
        {
            // ToObjectives is zero-based, so the level number shown adds one.
            return TranslateHelper.GetTextValue("Menu_EndLevel") + ": <color=#DB8D00>" + (ToObjectives + 1) + "</color>";
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Quest_ThreeStarsLevelComplete");
        }

        public override void OnCreate()
        {
            ToObjectives = GetFirstNotThreeStars();
        }

        public override void Execute()
        {
            GamePrefs.SelectedLevel = ToObjectives;
            BallContainer.Instanse.BeginGame(true);
        }
    }
}
