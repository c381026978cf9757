// Stand-in for CodeStage Anti-Cheat Toolkit (CodeStage.AntiCheat.Detectors): the time cheating detector asks an online time server, which here takes this machine's clock as its time unless a test sets another, or none. Not the real library (see README.md).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class TimeCheatingDetector
    {
        private static readonly TimeCheatingDetector instance = new TimeCheatingDetector();

        public static TimeCheatingDetector Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// For tests only: the online time server's answer, this machine's clock unless a test's
        /// own call sets another time, or null for no answer. FrameDriver.Reset puts it back.
        /// </summary>
        public static Func<DateTime?> OnlineTime = MachineClock;

        static TimeCheatingDetector()
        {
            FrameDriver.ResetDone += () => OnlineTime = MachineClock;
        }

        private static DateTime? MachineClock()
        {
            return DateTime.Now;
        }

        public bool IsCheckingForCheat { get; private set; }

        /// <summary>
        /// The device's time (DateTime.Now) against the online time: a cheat when they differ by
        /// more than an hour. Without an online time the error callback runs instead.
        /// </summary>
        public void ForceCheck(Action<bool> cheatCheckedCallback, Action errorCallback)
        {
            IsCheckingForCheat = true;
            try
            {
                DateTime? online = OnlineTime();
                if (online == null)
                {
                    if (errorCallback != null) errorCallback();
                }
                else if (cheatCheckedCallback != null)
                {
                    cheatCheckedCallback(Math.Abs((DateTime.Now - online.Value).TotalHours) > 1);
                }
            }
            finally
            {
                IsCheckingForCheat = false;
            }
        }
    }
}
