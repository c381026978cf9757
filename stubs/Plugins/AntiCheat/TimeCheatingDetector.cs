// Stand-in for CodeStage Anti-Cheat Toolkit (CodeStage.AntiCheat.Detectors): the time cheating detector has no online time source here, so every check ends in its error callback. Not the real library (see README.md).
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public class TimeCheatingDetector
    {
        private static readonly TimeCheatingDetector instance = new TimeCheatingDetector();

        public static TimeCheatingDetector Instance
        {
            get { return instance; }
        }

        public bool IsCheckingForCheat { get; private set; }

        /// <summary>No time source: the error callback runs at once; the cheat callback never runs.</summary>
        public void ForceCheck(Action<bool> cheatCheckedCallback, Action errorCallback)
        {
            IsCheckingForCheat = true;
            try
            {
                if (errorCallback != null) errorCallback();
            }
            finally
            {
                IsCheckingForCheat = false;
            }
        }
    }
}
