// Stand-in for Google Mobile Ads' event argument classes Reward and CustomNativeEventArgs (ad SDK, not rebuilt): no member is read by the game.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}
