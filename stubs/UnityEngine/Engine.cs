// Stand-in for the Unity engine's services and built-in components (input, time, resources, prefs, renderers); not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Host.key == key; }
    }

    public static class Time
    {
        /// <summary>
        /// Always one 60th of a second, where Unity reports the real time the last frame took.
        /// </summary>
        public static float deltaTime { get { return Host.FrameTime; } }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // The device's network; the host sets it.
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object { }

    public static class Resources
    {
        // A TextAsset from the output's Resources folder; there is no art, so a sprite is a blank one.
        public static T Load<T>(string path) where T : Object
        {
            // Any type but TextAsset gives a new Sprite, even for a path with no asset, and null
            // for types other than Sprite; Unity returns null for a missing asset.
            if (typeof(T) != typeof(TextAsset))
                return new Sprite { name = path } as T;
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            // A missing folder makes Directory.GetFiles throw, where Unity's Load returns null.
            var file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }

        /// <summary>
        /// Does nothing and returns no AsyncOperation, unlike Unity's.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) { values[key] = value; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A running coroutine: resumed by the host's frames after a null, a WaitForSeconds or a Coroutine it yields.
    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        double resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            if (!owner.gameObject.activeInHierarchy)
                done = true;
            var waitingFor = routine.Current as Coroutine;
            if (!done && Host.time >= resumeTime && (waitingFor == null || waitingFor.done))
                MoveNext();
        }

        internal void MoveNext()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                Host.LogException(e);
            }
            var wait = done ? null : routine.Current as WaitForSeconds;
            resumeTime = wait == null ? 0 : Host.time + wait.seconds - 1e-6;
        }
    }

    public class LineRenderer : Component
    {
        public bool enabled = true;
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] points) { Array.Copy(points, positions, Math.Min(points.Length, positions.Length)); }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class SpriteRenderer : Component { }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            // Takes the first active object that has a Camera, where Unity takes an enabled camera
            // tagged MainCamera.
            get { return Host.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    public class CanvasGroup : Component
    {
        public bool interactable = true;
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    // No animation clips exist here: a state is only a name, and its length is 0.
    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
