/*
 * Holds the shared state and lifecycle of a quest: subclasses supply the target, reward type,
 * texts and cooldown, and this base stores progress and persists it in ObscuredPrefs. Load either
 * restores the saved fields or, when nothing is saved and the cooldown has passed, starts a new
 * quest through CreateNew and OnCreate. Progress changes through SetFromObjectives and OnExecuted.
 * Complete pays the reward, advances Index and starts the next cooldown. Each of these four
 * mutators ends by saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.Enums;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Assets.GameIntegration.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using Debug = UnityEngine.Debug;

namespace Assets.Game.Quests.Base
{
    public abstract class QuestBase : ISerialize
    {
        public const int BaseScoreCount = 200;

        public const byte ThreeHours = 3;
        public const byte SixHours = 6;
        public const byte TenHours = 10;
        public const byte DayHours = 24;
        public const byte ThreeDayHours = 72;
        public const byte FiveDayHours = 120;

        /// <summary>
        /// Count of completed runs; Complete raises it by one, and subclasses derive targets and
        /// rewards from it.
        /// </summary>
        public int Index;
        public DateTime PrevCompletedDate;
        public bool IsActive;

        /// <summary>
        /// Progress toward ToObjectives, capped at it by SetFromObjectives; some subclasses store a
        /// level index in ToObjectives instead.
        /// </summary>
        public int FromObjectives;
        public int ToObjectives;

        public bool IsExecuted;

        public abstract DateTime GetNextQuestTime();
        public abstract SpecState GetPotionType();

        public abstract string GetTitle();
        public abstract string GetText();

        public abstract QuestType GetQuestType();
        public abstract bool IsExecutable();
        public abstract bool IsCompleted();

        public abstract int CalcPoints();

        /// <summary>
        /// Each field has a fixed property id from 0 to 5. Read must use the same ids, so saved
        /// data stays readable only while both methods keep them in step.
        /// </summary>
        public void Write(IPropertyWriter writer)
        {
            writer.Write(0, Index);
            writer.Write(1, PrevCompletedDate);
            writer.Write(2, IsActive);
            writer.Write(3, FromObjectives);
            writer.Write(4, ToObjectives);
            writer.Write(5, IsExecuted);
        }

        public void Read(IPropertyReader reader)
        {
            Index = reader.ReadInt(0);
            PrevCompletedDate = reader.ReadDateTime(1);
            IsActive = reader.ReadBool(2);
            FromObjectives = reader.ReadInt(3);
            ToObjectives = reader.ReadInt(4);
            IsExecuted = reader.ReadBool(5);
        }

        public void Load()
        {
            var data = ObscuredPrefs.GetByteArray(GetQuestSaveKey());

            // With no saved bytes, a new quest starts only if its cooldown has passed; otherwise
            // the fields keep their defaults.
            if (data.Length == 0)
            {
                if (IsCreatable())
                {
                    CreateNew();
                }
            }
            else
            {
                try
                {
                    // The reader gets a list holding only this instance as the target for the
                    // entry at id 0, which is where Save writes. A read that throws is only
                    // logged.
                    var reader = new PropertyReader(GetType(), data, true);
                    var questList = new List<QuestBase> { this };
                    reader.ReadListTo(0, questList);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public void Save()
        {
            var writer = new PropertyWriter();
            writer.Write(0, this);
            ObscuredPrefs.SetByteArray(GetQuestSaveKey(), writer.ToArray());
            ObscuredPrefs.Save();
        }

        public void Complete()
        {
            // The reward is paid before Index is raised, because subclasses compute points and
            // reward type from Index; swapping the order would pay the next run's reward.
            OnTakeReward();
            Index++;
            FromObjectives = 0;
            ToObjectives = 0;
            IsExecuted = false;
            IsActive = false;
            // Storing the time here starts the cooldown that GetNextQuestTime and IsCreatable
            // measure from.
            PrevCompletedDate = DateTime.Now;
            Save();
        }

        public void SetFromObjectives(int fromObjectives)
        {
            FromObjectives = fromObjectives;
            // Caps progress at the target: with a target of 3, an input of 5 stores 3. Values
            // below zero are kept as given.
            FromObjectives = Math.Min(ToObjectives, FromObjectives);
            Save();
        }

        public void OnExecuted()
        {
            IsExecuted = true;
            Save();
        }

        public void CreateNew()
        {
            OnCreate();
            IsActive = true;
            Save();
        }

        public virtual string GetExecuteText()
        {
            return string.Empty;
        }

        protected DateTime GetDefaultNextQuestTime()
        {
            return PrevCompletedDate.AddSeconds(PokemonTool.GetCurrentLevelSkillValue(PokemonType.Quests));
        }

        protected string GetObjectives()
        {
            return string.Format("<color=#DB8D00>{0}</color> - {1}", Math.Min(ToObjectives, FromObjectives), ToObjectives);
        }

        public string GetQuestSaveKey()
        {
            // The key depends only on the quest type, so each type has exactly one save slot.
            return "SaveQuestData_" + GetQuestType();
        }

        public virtual bool IsCreatable()
        {
            return DateTime.Now >= GetNextQuestTime();
        }

        public virtual void OnCreate()
        {

        }

        public virtual void Execute()
        {

        }

        protected virtual void OnTakeReward()
        {
            // SpecState.None pays the CalcPoints value both as quest points and as coins. Each
            // other listed state gives one item and plays the completion sound, and any other
            // state gives nothing.
            switch (GetPotionType())
            {
                case SpecState.None:
                    var points = CalcPoints();
                    QuestPrefs.AppendQuestsPoints(points);
                    CurrencyTool.AppendCurrency(Affilation.Quests, CurrencyType.Coins, points, 0.5f);
                    break;
                case SpecState.Simple:
                    CurrencyTool.AppendBombPack(Affilation.Quests, 1);
                    AudioAccess.PlaySound(SoundType.QuestComplete);
                    break;
                case SpecState.Bomb:
                    CurrencyTool.AppendCurrency(Affilation.Quests, CurrencyType.Bomb, 1, 0.5f);
                    AudioAccess.PlaySound(SoundType.QuestComplete);
                    break;
                case SpecState.Electro:
                    CurrencyTool.AppendCurrency(Affilation.Quests, CurrencyType.Electro, 1, 0.5f);
                    AudioAccess.PlaySound(SoundType.QuestComplete);
                    break;
                case SpecState.Multy:
                    CurrencyTool.AppendCurrency(Affilation.Quests, CurrencyType.Multy, 1, 0.5f);
                    AudioAccess.PlaySound(SoundType.QuestComplete);
                    break;
            }
        }
    }
}
