/*
 * Collects destroyed ball counts for type ids 0 to 7. ApplyToQuest passes them to the quest state
 * and then zeroes them, so each batch is reported only once.
 */
using Assets.Game.Quests;

namespace Assets.Game.Machines.DataContracts
{
    public class DestroyBallCounter
    {
        public int[] Counts = new int[8];

        public void ApplyToQuest()
        {
            QuestPrefs.GetQuestsState().OnBallsDestroyed(this);

            for (int i = 0; i < Counts.Length; i++)
                Counts[i] = 0;
        }

        public void OnBallsDestroyed(int ballTypeId, int ballsCount)
        {
            // Type ids of 8 or more are ignored.
            if (ballTypeId >= Counts.Length)
                return;

            Counts[ballTypeId] += ballsCount;
        }
    }
}
