/*
 * Contract each ad provider fills for AdHelper: setup, showing, reloading and a loaded check.
 */
using UnityEngine;
namespace Assets.Game.Tools
{
    public abstract class AdBase
    {
        public abstract void Init();
        public abstract bool ShowNext();
        public abstract void RetriveAds();
        public abstract bool IsLoaded();
    }
}
