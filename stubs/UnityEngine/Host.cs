// Stand-in for the Unity player loop: the host's side (frame step, key press, reset) that a scene runs on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static double time;
        internal static KeyCode key;
        static KeyCode nextKey;

        public static IEnumerable<GameObject> Roots
        {
            get { return objects.Where(o => o.transform.parent == null); }
        }

        // The key counts as pressed during the next frame only.
        public static void PressKey(KeyCode pressed)
        {
            nextKey = pressed;
        }

        // One frame: Start on scripts new to it, Update, then coroutines and tweens.
        public static void Step()
        {
            key = nextKey;
            nextKey = KeyCode.None;
            time += FrameTime;
            var waiting = coroutines.ToList();
            // Later objects first, so a child's script sees a key before its panel closes.
            var behaviours = Enumerable.Reverse(objects).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.isActiveAndEnabled))
            {
                behaviour.Send("Update");
            }
            foreach (var coroutine in waiting)
            {
                coroutine.Step();
            }
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.Tween.UpdateAll(FrameTime);
            key = KeyCode.None;
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--)
                Step();
        }

        // Clears the scene, the saved prefs, time, running tweens and the device's settings, for a test's fresh start.
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            PlayerPrefs.values.Clear();
            DG.Tweening.Tween.UpdateAll(float.PositiveInfinity);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            GoogleMobileAds.Api.RewardedAd.viewerWatchesToEnd = true;
            time = 0;
            key = nextKey = KeyCode.None;
        }

        internal static void LogException(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }
}
