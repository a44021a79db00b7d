// A replacement for the multimedia timer library that Window1 uses, not that library: only the
// members Window1 calls, built on a thread-pool timer, with winmm asked for the resolution.
using System;
using System.Runtime.InteropServices;

namespace Multimedia
{
    public enum TimerMode
    {
        Periodic
    }

    public class Timer
    {
        private System.Threading.Timer timer;
        private int resolutionAsked;

        public int Period { get; set; }

        // the accuracy asked of Windows, in ms, while the timer runs
        public int Resolution { get; set; }

        public TimerMode Mode { get; set; }

        public event EventHandler Tick;

        [DllImport("winmm.dll")]
        private static extern uint timeBeginPeriod(uint period);

        [DllImport("winmm.dll")]
        private static extern uint timeEndPeriod(uint period);

        // raises Tick every Period ms on a thread-pool thread until Stop
        public void Start()
        {
            if (this.timer != null)
            {
                return;
            }
            this.resolutionAsked = this.Resolution;
            timeBeginPeriod((uint)this.resolutionAsked);
            this.timer = new System.Threading.Timer(this.OnTick, null, this.Period, this.Period);
        }

        public void Stop()
        {
            if (this.timer == null)
            {
                return;
            }
            this.timer.Dispose();
            this.timer = null;
            timeEndPeriod((uint)this.resolutionAsked);
        }

        private void OnTick(object state)
        {
            EventHandler handler = this.Tick;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
