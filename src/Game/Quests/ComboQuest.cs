/*
 * Quest to reach a number of combos; both its target and its points grow with Index. The reward is
 * a Multy item, except when Index%8 is 1, which gives the Simple reward.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;

namespace Assets.Game.Quests
{
    public class ComboQuest : QuestBase
    {
        private const int ComboCount = 4;

        public override SpecState GetPotionType()
        {
            return Index % 8 == 1 ? SpecState.Simple : SpecState.Multy;
        }

        public override int CalcPoints()
        {
            // Index is clamped to 1..6 and multiplied by 100: Index 0 or 1 gives 100, 3 gives 300,
            // and 6 or more gives 600.
            return Convert.ToInt32(BaseScoreCount * Math.Max(1, Math.Min(Index, 6)) * 0.5f);
        }

        public override QuestType GetQuestType()
        {
            return QuestType.Combo;
        }

        public override bool IsCompleted()
        {
            return FromObjectives >= ToObjectives;
        }

        public override DateTime GetNextQuestTime()
        {
            return GetDefaultNextQuestTime();
        }

        public override bool IsExecutable()
        {
            return false;
        }

        public override string GetText()
        {
            return TranslateHelper.GetTextValue("Quest_Combo") + ": " + GetObjectives();
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Menu_Combo");
        }

        public override void OnCreate()
        {
            FromObjectives = 0;
            // The target is 4 plus |sin(Index)|/1.35 of 4, rounded, so it stays between 4 and 7.
            // For example, Index 1 gives 4 + round(2.49) = 6.
            ToObjectives = ComboCount + Convert.ToInt32(Math.Abs(Math.Sin(Index) / 1.35f) * ComboCount);
        }
    }
}
