/*
 * Event data for a failed ad load, carrying a settable text Message.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs() : base()
        {

        }

        public string Message { get; set; }
    }
}
