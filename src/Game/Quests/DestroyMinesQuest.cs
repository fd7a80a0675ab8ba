/*
 * Quest to destroy mines; both its target and its points grow with Index. The reward is a Multy
 * item, except when Index%9 is 3, which gives the Simple reward.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;

namespace Assets.Game.Quests
{
    public class DestroyMinesQuest : QuestBase
    {
        private int MinesCount = 40;

        public override SpecState GetPotionType()
        {
            return Index%9 == 3 ? SpecState.Simple : SpecState.Multy;
        }

        public override int CalcPoints()
        {
            // Points grow by 100 per Index up to 800: Index 0 gives 200, 2 gives 400, and 6 or
            // more gives 800.
            return Convert.ToInt32(BaseScoreCount*Math.Min(Index*0.5f + 1, 4));
        }

        public override DateTime GetNextQuestTime()
        {
            return GetDefaultNextQuestTime();
        }

        public override QuestType GetQuestType()
        {
            return QuestType.DestroyMines;
        }

        public override string GetText()
        {
            return TranslateHelper.GetTextValue("Quest_ExplodedMines") + ": " + GetObjectives();
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Menu_BombsAndMines");
        }

        public override bool IsCompleted()
        {
            return FromObjectives >= ToObjectives;
        }

        public override bool IsExecutable()
        {
            return false;
        }

        public override void OnCreate()
        {
            FromObjectives = 0;

            // The target is 40 plus |sin(Index)|*40, rounded, so it stays between 40 and 80. For
            // example, Index 1 gives 40 + 34 = 74.
            ToObjectives = MinesCount + Convert.ToInt32(Math.Abs(Math.Sin(Index)) * MinesCount);
        }
    }
}
