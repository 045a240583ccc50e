using System;
using System.Diagnostics;
using System.Windows.Threading;

namespace Dzemat.TV.Services
{
    /// <summary>
    /// Schedules browser reload at midnight
    /// </summary>
    public class MidnightReloadService
    {
        private readonly DispatcherTimer _timer;
        private readonly Action _reloadAction;

        /// <summary>
        /// Creates a new MidnightReloadService
        /// </summary>
        /// <param name="reloadAction">The action to execute at midnight</param>
        public MidnightReloadService(Action reloadAction)
        {
            _reloadAction = reloadAction ?? throw new ArgumentNullException(nameof(reloadAction));
            _timer = new DispatcherTimer();
            _timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Starts the midnight reload scheduler
        /// </summary>
        public void Start()
        {
            ScheduleNextMidnight();
            Debug.WriteLine("Midnight reload service started");
        }

        /// <summary>
        /// Stops the scheduler
        /// </summary>
        public void Stop()
        {
            _timer.Stop();
            Debug.WriteLine("Midnight reload service stopped");
        }

        private void Timer_Tick(object? sender, EventArgs e)
        {
            _timer.Stop();
            
            Debug.WriteLine("Midnight reached - reloading browser");
            
            try
            {
                _reloadAction?.Invoke();
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error reloading browser: {ex.Message}");
            }

            // Schedule next midnight (24 hours from now)
            ScheduleNextMidnight();
        }

        private void ScheduleNextMidnight()
        {
            var now = DateTime.Now;
            var midnight = DateTime.Today.AddDays(1);
            var timeUntilMidnight = midnight - now;

            // If somehow we're at midnight exactly, schedule for next midnight
            if (timeUntilMidnight.TotalSeconds < 1)
            {
                midnight = midnight.AddDays(1);
                timeUntilMidnight = midnight - now;
            }

            Debug.WriteLine($"Next midnight reload scheduled for: {midnight} (in {timeUntilMidnight})");
            
            _timer.Interval = timeUntilMidnight;
            _timer.Start();
        }
    }
}
