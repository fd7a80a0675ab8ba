/*
 * Defines the daily quest, whose kind, target, reward and text all follow from its Index. Index
 * modulo 3 chooses score, ball-colour or chain mode, and Index modulo 7 chooses the ball colour.
 * OnCreate turns Index into a target through a sine curve, so the same Index always gives the same
 * goal. The player cannot execute it directly: QuestsState feeds game events into FromObjectives,
 * and IsCompleted compares that count against ToObjectives.
 */
using System;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Quests.Enums;
using Assets.Game.Tools;
using UnityEngine;

namespace Assets.Game.Quests
{
    public class QuestOfTheDayQuest : QuestBase
    {
        /// <summary>
        /// Base sizes for the three modes; OnCreate adds up to one more base amount to each, so
        /// targets fall between one and two times these values.
        /// </summary>
        private const int ScoreCount = 1500;
        private const int BallsCount = 210;
        private const int ChainCount = 4;

        public override SpecState GetPotionType()
        {
            // Only every eighth quest, those with Index 2, 10, 18 and so on, rewards a bomb.
            if (Index%8 == 2)
                return SpecState.Bomb;

            return SpecState.None;
        }

        public QuestOfTheDayType GetQuestOfTheDayType()
        {
            // The mode cycles with Index: 0 is score, 1 is balls, 2 is chain, 3 is score again.
            switch (Index%3)
            {
                case 0:
                    return QuestOfTheDayType.Score;
                case 1:
                    return QuestOfTheDayType.Balls;
                default:
                    return QuestOfTheDayType.Chain;
            }
        }

        public override QuestType GetQuestType()
        {
            return QuestType.QuestOfTheDay;
        }

        public override DateTime GetNextQuestTime()
        {
            return GetDefaultNextQuestTime();
        }

        public override bool IsCompleted()
        {
            return FromObjectives >= ToObjectives;
        }

        public override bool IsExecutable()
        {
            // False because progress comes only from QuestsState event handlers such as
            // OnBallsDestroyed, never from a player action.
            return false;
        }

        public int GetBallIndex()
        {
            // The colour repeats every seven quests and is independent of the mode cycle, so a
            // balls quest can land on any colour.
            return Index%7;
        }

        public override string GetText()
        {
            var str = string.Empty;

            // Ball quests pick a colour-specific text key; the other modes build their key from
            // the quest type and mode names.
            if (GetQuestOfTheDayType() == QuestOfTheDayType.Balls)
            {
                switch (GetBallIndex())
                {
                    case 0:
                        str = TranslateHelper.GetTextValue("Quest_DestoyRedBalls");
                        break;
                    case 1:
                        str = TranslateHelper.GetTextValue("Quest_DestoyGreenBalls");
                        break;
                    case 2:
                        str = TranslateHelper.GetTextValue("Quest_DestoyBlueBalls");
                        break;
                    case 3:
                        str = TranslateHelper.GetTextValue("Quest_DestoyAquamarineBalls");
                        break;
                    case 4:
                        str = TranslateHelper.GetTextValue("Quest_DestoyPurpleBalls");
                        break;
                    case 5:
                        str = TranslateHelper.GetTextValue("Quest_DestoyYellowBalls");
                        break;
                    case 6:
                        str = TranslateHelper.GetTextValue("Quest_DestoyWhiteBalls");
                        break;
                    case 7:
                        str = TranslateHelper.GetTextValue("Quest_DestoyBlackBalls");
                        break;
                }
            }
            else
            {
                str = TranslateHelper.GetTextValue("Quest_" + GetQuestType().ToString() + "_" +
                                                   GetQuestOfTheDayType().ToString());
            }

            // The objective summary from the base class is appended after the description.
            return str + ": " + GetObjectives();
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Quest_QuestOfTheDay");
        }

        public override void OnCreate()
        {
            // Progress restarts from zero for each new daily quest.
            FromObjectives = 0;

            switch (GetQuestOfTheDayType())
            {
                case QuestOfTheDayType.Score:
                    // The sine of Index times 10 scatters targets between days. For example, Index
                    // 3 is a score day, and sin(30) is about -0.988, so the target is 1500 plus
                    // 1482, which gives 2982.
                    ToObjectives = ScoreCount + Convert.ToInt32(Math.Abs(Math.Sin(Index*10))*ScoreCount);
                    break;
                case QuestOfTheDayType.Balls:
                    // For example, Index 1 gives sin(1) of about 0.841, and 0.841 × 210 rounds to
                    // 177, so the target is 210 + 177 + 15 = 402 balls.
                    ToObjectives = BallsCount + Convert.ToInt32(Math.Abs(Math.Sin(Index))*BallsCount) + 15;
                    break;
                case QuestOfTheDayType.Chain:
                    // For example, Index 2 gives sin(2) of about 0.909, and 0.909 × 4 rounds to 4,
                    // so the player needs a chain of 8.
                    ToObjectives = ChainCount + Convert.ToInt32(Math.Abs(Math.Sin(Index))*ChainCount);
                    break;
                default:
                    // GetQuestOfTheDayType returns only the three handled values, so this branch
                    // is reached only if that mapping changes.
                    throw new NotSupportedException();
            }
        }

        public override int CalcPoints()
        {
            return 800;
        }
    }
}
