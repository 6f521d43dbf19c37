// Stand-in for CodeStage Anti-Cheat Toolkit (ObscuredCheatingDetector): plain values cannot be tampered with, so it never reports.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public class ObscuredCheatingDetector
    {
        private static ObscuredCheatingDetector instance;

        /// <summary>
        /// Neither flag is read here. In the toolkit, keepAlive keeps the detector alive across
        /// scene loads, and autoDispose disposes it after a detection.
        /// </summary>
        public bool keepAlive = true;
        public bool autoDispose = true;

        private Action detectionCallback;
        private bool running;

        public static ObscuredCheatingDetector Instance
        {
            get { return instance; }
        }

        public bool IsRunning
        {
            get { return running; }
        }

        public static ObscuredCheatingDetector StartDetection(Action callback)
        {
            if (instance == null)
                instance = new ObscuredCheatingDetector();
            instance.detectionCallback = callback;
            instance.running = true;
            return instance;
        }

        public static void StopDetection()
        {
            if (instance == null)
                return;
            instance.running = false;
            instance.detectionCallback = null;
        }

        public static void Dispose()
        {
            StopDetection();
            instance = null;
        }
    }
}
