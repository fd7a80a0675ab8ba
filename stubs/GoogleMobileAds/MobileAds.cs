// Stand-in for Google Mobile Ads' MobileAds (ad SDK, not rebuilt): initialization and volume are only remembered.
namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        private static string _appId;
        private static float _volume = 1f;

        public static void Initialize(string appId)
        {
            _appId = appId;
        }

        public static void SetApplicationVolume(float volume)
        {
            _volume = volume;
        }
    }
}
