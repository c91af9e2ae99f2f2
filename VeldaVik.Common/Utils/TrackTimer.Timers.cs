using System;
using Windows.UI.Xaml;

namespace VeldaVik.Common.Utils
{
    public partial class TrackTimer
    {
        /// <summary>
        /// How often the track on air is asked for while its duration is unknown.
        /// </summary>
        const int PollingIntervalSeconds = 3;

        DispatcherTimer CreateSecondsTimer()
        {
            // Ticks every second, independent of the polling timer.
            return CreateTimer(TimeSpan.FromSeconds(1), SecondsCallback);
        }

        DispatcherTimer CreatePollingTimer()
        {
            return CreateTimer(TimeSpan.FromSeconds(PollingIntervalSeconds), PollingCallback);
        }

        /// <summary>
        /// The timer is returned stopped; callers must call Start. Ticks run on the thread whose
        /// dispatcher created it.
        /// </summary>
        static DispatcherTimer CreateTimer(TimeSpan interval, EventHandler<object> callback)
        {
            var timer = new DispatcherTimer { Interval = interval };
            timer.Tick += callback;
            return timer;
        }
    }
}
