/*
 * Tracks a star goal over the half-open range of level indices [LevelFromIndex, LevelToIndex).
 * BeginStarsCount is the sum of the stored star bytes in that range at creation, CurrentStarsCount
 * starts equal to it, and NeedStarsCount is the target. The static LastWin fields use -1 to mean
 * unset, and ResetWinData restores that.
 */
using Assets.Game.Tools;
using Assets.GameIntegration.Serialization;

namespace Assets.Game.Contracts.Infos
{
    public class NeedStarsInfo : ISerialize
    {
        public int LevelFromIndex;
        public int LevelToIndex;
        public int BeginStarsCount;
        public int CurrentStarsCount;
        public int NeedStarsCount;

        public NeedStarsInfo()
        {

        }

        public static int LastWinLevel = -1;
        public static int LastWinStarsCount = -1;

        public static void ResetWinData()
        {
            LastWinLevel = -1;
            LastWinStarsCount = -1;
        }

        /// <summary>
        /// Covers levels 0 up to, but not including, GamePrefs.LevelCount.
        /// </summary>
        public static NeedStarsInfo CreateForAllStages(int needStarsCount)
        {
            NeedStarsInfo info = new NeedStarsInfo()
            {
                LevelFromIndex = 0,
                LevelToIndex = GamePrefs.LevelCount,
                NeedStarsCount = needStarsCount
            };
            SetStars(info);
            return info;
        }

        /// <summary>
        /// Page p covers levels p*LevelsPerPage up to, but not including, (p+1)*LevelsPerPage. If
        /// LevelsPerPage were 20, page 2 would cover indices 40 to 59.
        /// </summary>
        public static NeedStarsInfo CreateForConcretePage(int page, int needStarsCount)
        {
            NeedStarsInfo info = new NeedStarsInfo()
            {
                LevelFromIndex = page * GamePrefs.LevelsPerPage,
                LevelToIndex = (page + 1) * GamePrefs.LevelsPerPage,
                NeedStarsCount = needStarsCount
            };
            SetStars(info);
            return info;
        }

        /// <summary>
        /// Adds each level's byte as its star count; the range must lie within the array GetLevels
        /// returns.
        /// </summary>
        private static void SetStars(NeedStarsInfo info)
        {
            info.BeginStarsCount = 0;
            byte[] levels = GamePrefs.GetLevels();
            for (int i = info.LevelFromIndex; i < info.LevelToIndex; i++)
            {
                byte star = levels[i];
                info.BeginStarsCount += star;
            }
            info.CurrentStarsCount = info.BeginStarsCount;
        }

        /// <summary>
        /// Keys 0 to 4 must match Read.
        /// </summary>
        public void Write(IPropertyWriter writer)
        {
            writer.Write(0, this.LevelFromIndex);
            writer.Write(1, this.LevelToIndex);
            writer.Write(2, this.BeginStarsCount);
            writer.Write(3, this.CurrentStarsCount);
            writer.Write(4, this.NeedStarsCount);
        }

        public void Read(IPropertyReader reader)
        {
            this.LevelFromIndex = reader.ReadInt(0);
            this.LevelToIndex = reader.ReadInt(1);
            this.BeginStarsCount = reader.ReadInt(2);
            this.CurrentStarsCount = reader.ReadInt(3);
            this.NeedStarsCount = reader.ReadInt(4);
        }
    }
}
