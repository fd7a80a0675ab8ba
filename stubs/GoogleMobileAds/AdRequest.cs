// Stand-in for Google Mobile Ads' AdRequest (ad SDK, not rebuilt): an empty request; nothing is sent anywhere.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public Builder()
            {
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
