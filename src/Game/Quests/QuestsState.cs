/*
 * Holds the seven quest instances and routes game events to them. Load builds every quest and lets
 * each one read its own saved data. GetQuests creates any quest that is due and returns the active
 * ones with completed quests first. The On* handlers update progress only on active quests, and
 * the ball, chain and score handlers also check which mode the daily quest is in. Both Read and
 * Write use fixed keys 0 to 7, which must stay paired.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Machines.DataContracts;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Enums;
using Assets.Game.UI;
using Assets.GameIntegration.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using Object = System.Object;

namespace Assets.Game.Quests
{
    public class QuestsState : ISerialize
    {
        /// <summary>
        /// Written under key 0 ahead of the quest entries.
        /// </summary>
        private readonly int Version = 1;

        public RateUsQuest RateUsQuest;
        public ShowVideoQuest ShowVideoQuest;
        public QuestOfTheDayQuest QuestOfTheDayQuest;
        public ComboQuest ComboQuest;
        public DestroyMinesQuest DestroyMinesQuest;
        public BombUsedQuest BombUsedQuest;
        public CompleteOnThreeStarsQuest CompleteOnThreeStarsQuest;

        public void Read(IPropertyReader reader)
        {
            // Keys 1 to 7 must match the ones used in Write, or quests would be read into the
            // wrong fields.
            var version = reader.ReadInt(0);
            RateUsQuest = reader.Read<RateUsQuest>(1);
            ShowVideoQuest = reader.Read<ShowVideoQuest>(2);
            QuestOfTheDayQuest = reader.Read<QuestOfTheDayQuest>(3);
            ComboQuest = reader.Read<ComboQuest>(4);
            DestroyMinesQuest = reader.Read<DestroyMinesQuest>(5);
            BombUsedQuest = reader.Read<BombUsedQuest>(6);
            CompleteOnThreeStarsQuest = reader.Read<CompleteOnThreeStarsQuest>(7);
        }

        public void Write(IPropertyWriter writer)
        {
            writer.Write(0, Version);
            writer.Write(1, RateUsQuest);
            writer.Write(2, ShowVideoQuest);
            writer.Write(3, QuestOfTheDayQuest);
            writer.Write(4, ComboQuest);
            writer.Write(5, DestroyMinesQuest);
            writer.Write(6, BombUsedQuest);
            writer.Write(7, CompleteOnThreeStarsQuest);
        }

        public static void Save(QuestsState state)
        {
            // Each quest persists itself. All seven fields must be set, as Load guarantees, or the
            // call throws.
            state.RateUsQuest.Save();
            state.ShowVideoQuest.Save();
            state.QuestOfTheDayQuest.Save();
            state.ComboQuest.Save();
            state.DestroyMinesQuest.Save();
            state.BombUsedQuest.Save();
            state.CompleteOnThreeStarsQuest.Save();
        }

        public static QuestsState Load()
        {
            var result = new QuestsState
            {
                RateUsQuest = new RateUsQuest(),
                ShowVideoQuest = new ShowVideoQuest(),
                QuestOfTheDayQuest = new QuestOfTheDayQuest(),
                ComboQuest = new ComboQuest(),
                DestroyMinesQuest = new DestroyMinesQuest(),
                BombUsedQuest = new BombUsedQuest(),
                CompleteOnThreeStarsQuest = new CompleteOnThreeStarsQuest()
            };

            // Each quest reads its own stored state into the fresh instance.
            result.Reload();

            return result;
        }

        public void Reload()
        {
            GetQuestsArray().ForEach(x => x.Load());
        }

        public List<QuestBase> GetQuestsArray()
        {
            // A new list is built on each call, so callers may remove items without touching the
            // fields.
            return new List<QuestBase>()
            {
                RateUsQuest,
                ShowVideoQuest,
                QuestOfTheDayQuest,
                ComboQuest,
                DestroyMinesQuest,
                BombUsedQuest,
                CompleteOnThreeStarsQuest,
            };
        }

        public QuestBase[] GetQuests()
        {
            var quests = GetQuestsArray();

            for (var i = 0; i < quests.Count; i++)
            {
                var quest = quests[i];

                // First pass: every inactive quest that reports it can be created starts a new
                // instance.
                if (!quest.IsActive && quest.IsCreatable())
                    quest.CreateNew();
            }

            var completedQuests = new List<QuestBase>();

            for (var i = 0; i < quests.Count; i++)
            {
                var quest = quests[i];

                // Second pass: inactive quests are dropped and completed ones are pulled aside.
                // The i-- step keeps the loop from skipping the element that shifts into the
                // removed slot.
                if (!quest.IsActive)
                {
                    quests.RemoveAt(i);
                    i--;
                }
                else if (quest.IsActive && quest.IsCompleted())
                {
                    completedQuests.Add(quest);
                    quests.RemoveAt(i);
                    i--;
                }
            }

            // Reversing and then inserting each item at index 0 keeps the original order. For
            // example, completed A then B become [B, A]; inserting B and then A gives [A, B, ...].
            completedQuests.Reverse();

            foreach (var completedQuest in completedQuests)
                quests.Insert(0, completedQuest);

            return quests.ToArray();
        }

        public void OnBombUsed()
        {
            // Each call counts one bomb.
            if(BombUsedQuest.IsActive)
                BombUsedQuest.SetFromObjectives(BombUsedQuest.FromObjectives + 1);
        }

        public void OnMineDestroyd(int mineCount)
        {
            if(DestroyMinesQuest.IsActive)
                DestroyMinesQuest.SetFromObjectives(DestroyMinesQuest.FromObjectives + mineCount);
        }

        public void OnCombo(int comboCount)
        {
            // The combo quest records the best combo seen, not a sum.
            if(ComboQuest.IsActive)
                if(ComboQuest.FromObjectives < comboCount)
                    ComboQuest.SetFromObjectives(comboCount);
        }

        public void OnRateUs()
        {
            RateUsQuest.OnExecuted();
            // The quest frame is refreshed immediately after the rate-us action.
            QuestsFrame.Instance.OnQuestChanged();
            QuestsFrame.Instance.RefreshDelay();
        }

        public void OnVideoShowed()
        {
            // The video time is recorded whether or not the quest is active.
            Tools.GamePrefs.UpdatePrevVideoShowTime();

            if (ShowVideoQuest != null)
                if (ShowVideoQuest.IsActive)
                {
                    ShowVideoQuest.OnExecuted();

                    if (QuestsFrame.Instance != null)
                        QuestsFrame.Instance.OnQuestChanged();
                }
        }

        public void OnBallsDestroyed(DestroyBallCounter counter)
        {
            if (counter == null) return;

            // Only the count for the quest's colour index is added.
            if (QuestOfTheDayQuest.IsActive &&
                QuestOfTheDayQuest.GetQuestOfTheDayType() == QuestOfTheDayType.Balls)
                QuestOfTheDayQuest.SetFromObjectives(QuestOfTheDayQuest.FromObjectives +
                                                     counter.Counts[QuestOfTheDayQuest.GetBallIndex()]);
        }

        public void OnMaxChainChanged(int destroyCount)
        {
            // Like the combo quest, the chain mode keeps the longest chain seen.
            if (QuestOfTheDayQuest.IsActive &&
                QuestOfTheDayQuest.GetQuestOfTheDayType() == QuestOfTheDayType.Chain)
                if (QuestOfTheDayQuest.FromObjectives < destroyCount)
                    QuestOfTheDayQuest.SetFromObjectives(destroyCount);
        }

        public void OnScoreChanged(int score)
        {
            // The score mode accumulates score across calls.
            if (QuestOfTheDayQuest.IsActive &&
                QuestOfTheDayQuest.GetQuestOfTheDayType() == QuestOfTheDayType.Score)
                QuestOfTheDayQuest.SetFromObjectives(QuestOfTheDayQuest.FromObjectives + score);
        }
    }
}
