// Stand-in for FMOD for Unity (FMODUnity, FMOD.Studio): there is no sound here, so it prints what would be heard.
using System;
using UnityEngine;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute { }

    public static class RuntimeManager
    {
        public static bool isMuted { get; private set; }

        /// <summary>
        /// Plays nothing and only logs the path, where FMOD's PlayOneShot plays the event.
        /// </summary>
        public static void PlayOneShot(string path)
        {
            Debug.Log("sound: " + path);
        }

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            return new FMOD.Studio.EventInstance(path);
        }

        public static void MuteAllEvents(bool muted)
        {
            isMuted = muted;
            Debug.Log(muted ? "sound: muted" : "sound: on");
        }
    }
}

namespace FMOD.Studio
{
    public class EventInstance
    {
        readonly string path;

        internal EventInstance(string path) { this.path = path; }

        public void start() { Debug.Log("sound: " + path + " starts"); }

        public void setParameterByName(string name, float value) { Debug.Log("sound: " + path + " " + name + " = " + value); }
    }
}
