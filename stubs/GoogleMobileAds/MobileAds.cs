// Stand-in for Google Mobile Ads' MobileAds (ad SDK, not rebuilt): initialization and volume do nothing.
namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId)
        {
        }

        public static void SetApplicationVolume(float volume)
        {
        }
    }
}
