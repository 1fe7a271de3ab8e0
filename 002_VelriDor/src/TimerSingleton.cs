/*
 * Holds one shared instance, built once by the static constructor, exposing three public NSTimer
 * fields that callers set and read; this class never creates, schedules or stops a timer itself.
 */
using Foundation;
using JallaTra.Core.Models;


namespace VelriDor
{
    public sealed class TimerSingleton
    {
        private static readonly TimerSingleton instance;
        public NSTimer updatingTimer;
        public NSTimer matchupTimer;
        public NSTimer limitedTimer;

        static TimerSingleton()
        {
            instance = new TimerSingleton();
        }

        private TimerSingleton()
        {
        }

        public static TimerSingleton Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
