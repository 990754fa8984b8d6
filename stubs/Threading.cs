// Stand-in for the Windows Phone 8 SDK (Silverlight's System.Windows.dll): a DispatcherTimer on a
// clock of its own. Time passes only through LetTimePass, which raises Tick on the calling thread,
// so runs are repeatable.
using System.Collections.Generic;

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        static TimeSpan now;
        static List<DispatcherTimer> running = new List<DispatcherTimer>();

        TimeSpan due;

        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        /// <summary>
        /// Starts the interval; on a running timer it starts the interval again.
        /// </summary>
        public void Start()
        {
            due = now + Interval;
            if (!running.Contains(this)) running.Add(this);
        }

        public void Stop()
        {
            running.Remove(this);
        }

        /// <summary>
        /// The message loop: lets time pass, raising Tick on each running timer whose interval
        /// runs out, in the order they run out.
        /// </summary>
        public static void LetTimePass(TimeSpan time)
        {
            TimeSpan end = now + time;
            while (true)
            {
                DispatcherTimer next = null;
                foreach (DispatcherTimer timer in running)
                    if (timer.due <= end && (next == null || timer.due < next.due)) next = timer;
                if (next == null) break;

                now = next.due;
                next.due = now + next.Interval;
                if (next.Tick != null) next.Tick(next, EventArgs.Empty);
            }
            now = end;
        }
    }
}
