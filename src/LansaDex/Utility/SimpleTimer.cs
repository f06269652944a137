using UnityEngine;

namespace LansaDex.Utility
{
    /// <summary>
    /// Counts real time from Start, so it also expires while the game is paused or inside a single
    /// frame.
    /// </summary>
    public class SimpleTimer
    {
        private float _startTime;

        public float TargetTime { get; set; }

        public bool IsRunning { get; private set; }

        /// <summary>
        /// True once the timer has run for at least TargetTime seconds; a stopped timer never expires.
        /// </summary>
        public bool IsExpired
        {
            get { return IsRunning && Time.realtimeSinceStartup - _startTime >= TargetTime; }
        }

        public SimpleTimer() : this(0f)
        {
        }

        public SimpleTimer(float target)
        {
            TargetTime = target;
        }

        public void Start()
        {
            _startTime = Time.realtimeSinceStartup;
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }
    }
}
