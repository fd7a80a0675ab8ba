using System;

namespace Assets.Game
{
    /// <summary>
    /// Wall-clock throttle: Check passes once at least the interval has gone by since the mark,
    /// and then moves the mark to now, so it passes about once per interval.
    /// </summary>
    public class CheckWait
    {
        private int _ms;
        private DateTime _mark;

        public CheckWait(int ms)
        {
            _ms = ms;
            _mark = DateTime.Now;
        }

        public bool Check()
        {
            DateTime now = DateTime.Now;
            if ((now - _mark).TotalMilliseconds < _ms)
                return false;

            _mark = now;
            return true;
        }

        public void Process()
        {
            _mark = DateTime.Now;
        }

        /// <summary>
        /// A time in the past makes the next Check pass at once.
        /// </summary>
        public void Process(DateTime time)
        {
            _mark = time;
        }

        public void Reinit(int ms)
        {
            _ms = ms;
            Process();
        }
    }
}
