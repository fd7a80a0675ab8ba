/*
 * Defines the quest to watch a rewarded video, offering 5 sapphires. Execute only requests the
 * video. The quest is marked executed through QuestsState.OnVideoShowed, and IsCompleted then
 * reports true. It gives no quest points and sets the latest representable date as its next quest
 * time.
 */
using System;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Game.Quests
{
    public class ShowVideoQuest : QuestBase
    {
        public override SpecState GetPotionType()
        {
            return SpecState.Simple;
        }

        public override int CalcPoints()
        {
            // No quest points; the reward is the sapphires attached in Execute.
            return 0;
        }

        public override QuestType GetQuestType()
        {
            return QuestType.ShowVideo;
        }

        public override DateTime GetNextQuestTime()
        {
            // The largest DateTime value, so the next time never arrives within any real date.
            return DateTime.MaxValue;
        }

        public override bool IsCompleted()
        {
            return IsExecuted;
        }

        public override bool IsExecutable()
        {
            return true;
        }

        public override string GetExecuteText()
        {
            return TranslateHelper.GetTextValue("Quest_WatchVideoReward");
        }

        public override string GetText()
        {
            return TranslateHelper.GetTextValue("Quest_ShowVideoText");
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Quest_ShowVideo");
        }

        public override void Execute()
        {
            // One price of 5 sapphires is passed as the video reward.
            AdHelper.LoadRewardedVideo(new[] {new Price(CurrencyType.Sapphire, 5)});
        }
    }
}
