/*
 * Quest that asks the player to use bombs. It always rewards a bomb pack through the Simple state,
 * never offers an execute action, and uses the default cooldown.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;

namespace Assets.Game.Quests
{
    public class BombUsedQuest : QuestBase
    {
        private int BombsCount = 1;

        public override SpecState GetPotionType()
        {
            return SpecState.Simple;
        }

        public override int CalcPoints()
        {
            return 800;
        }

        public override DateTime GetNextQuestTime()
        {
            return GetDefaultNextQuestTime();
        }

        public override QuestType GetQuestType()
        {
            return QuestType.BombsUsed;
        }

        public override string GetText()
        {
            return TranslateHelper.GetTextValue(LanguageItemType.QUEST_USEDBOMBS) + ": " + GetObjectives();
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
            // The target cycles 1, 3, 2 as Index grows: (Index*2)%3 is 0, 2, 1 for Index 0, 1, 2,
            // and BombsCount then adds one.
            ToObjectives = (Index*2%3) + BombsCount;
        }
    }
}
