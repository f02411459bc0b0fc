// Stand-in for the anti-cheat library's ObscuredCheatingDetector (CodeStage.AntiCheat.Detectors).
// Once started, the first read of an obscured value whose encrypted store was changed from
// outside calls the callback, and detection stops (as the library does by default).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class ObscuredCheatingDetector
    {
        private static Action detectionCallback;

        static ObscuredCheatingDetector()
        {
            EngineHost.ResetEvent += () => detectionCallback = null;
        }

        internal static bool IsRunning { get { return detectionCallback != null; } }

        /// <summary>Starts detection; a second call replaces the callback.</summary>
        public static void StartDetection(Action callback)
        {
            detectionCallback = callback;
        }

        internal static void OnCheatingDetected()
        {
            Action callback = detectionCallback;
            detectionCallback = null;
            Debug.LogWarning("ObscuredCheatingDetector: cheating detected");
            if (callback != null) callback();
        }
    }
}
