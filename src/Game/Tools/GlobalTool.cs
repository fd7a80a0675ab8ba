using System;
using System.Collections.Generic;
using Assets.Game.UI.Controls;
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class GlobalTool
    {
        public static Color ConvertToColor(int r, int g, int b)
        {
            return ConvertToColor(r, g, b, 255);
        }

        /// <summary>
        /// Components from 0 to 255, as in an image editor.
        /// </summary>
        public static Color ConvertToColor(int r, int g, int b, int a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        /// <summary>
        /// "#RRGGBB" for rich text colour tags; alpha is left out.
        /// </summary>
        public static string ConvertToHex(Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b));
        }

        private static int ToByte(float value)
        {
            return Mathf.RoundToInt(Mathf.Clamp01(value) * 255);
        }

        /// <summary>
        /// The object's own components of type T followed by those of all its children.
        /// </summary>
        public static List<T> GetAllComponents<T>(GameObject gameObject, bool includeInactive)
        {
            return new List<T>(gameObject.GetComponentsInChildren<T>(includeInactive));
        }

        /// <summary>
        /// Width of the screen against the 480 by 854 layout at the same height: 1 at that aspect
        /// or wider, below 1 on narrower screens (480 by 960 gives 0.89), where the field and its
        /// balls must shrink to fit.
        /// </summary>
        public static float GetScale()
        {
            float aspect = (float)Screen.width / Screen.height;
            return Math.Min(1f, aspect / (DockingControl.PrevWidth / DockingControl.PrevHeight));
        }

        public static string GetStarsText(int current, int need)
        {
            return string.Format("<sprite=12><color=#DB8D00>{0}</color> / {1}", current, need);
        }

        /// <summary>
        /// Moves from from to to evenly over maxTime seconds and adds a sine offset of
        /// (amplitudeX, amplitudeY) whose angle runs from phase over frequency half-waves, so
        /// frequency 1 gives one arch and 3 gives a sway left, right, left. The sign of the
        /// amplitudes decides the side of the arch; at time 0 and maxTime only the phase leaves an
        /// offset.
        /// </summary>
        public static Vector3 WaveLerp(Vector3 from, Vector3 to, float time, float maxTime, float phase, float amplitudeX, float amplitudeY, float frequency)
        {
            float progress = Mathf.Clamp01(time / maxTime);
            float wave = Mathf.Sin(Mathf.PI * frequency * progress + phase);
            return Vector3.Lerp(from, to, progress) + new Vector3(amplitudeX, amplitudeY, 0) * wave;
        }
    }
}
