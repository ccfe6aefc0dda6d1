using System;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

/// <summary>
/// Starts the game: background music, the saved mute setting, the starter skin and the last skin
/// worn.
/// </summary>
public class GameController : MonoBehaviour
{
    public enum MusicState
    {
        MENU,
        CREDITS,
        SKIN_VIEWER,
    }

    public static GameController instance;
    public static SkinManager skinManager;
    public static DateTime openAppTime;

    [SerializeField, EventRef]
    private string musicEvent;

    private const string MUSIC_STATE_PARAMETER = "MusicState";

    private EventInstance music;

    private void Awake()
    {
        instance = this;
        skinManager = new SkinManager();
        openAppTime = DateTime.Now;

        music = RuntimeManager.CreateInstance(musicEvent);
        music.start();
        SetMute(GameDataManager.IsAudioMute);

        // A fresh install owns no skin yet, so the free one is given.
        if (GameDataManager.GetAvailableSkinCount() == 0)
        {
            GameDataManager.UnLockSkin(0);
        }
        skinManager.SetSkin(GameDataManager.GetLastSkinID());
    }

    public void SetMusicState(MusicState state)
    {
        music.setParameterByName(MUSIC_STATE_PARAMETER, (float)state);
    }

    public static void SetMute(bool isMute)
    {
        RuntimeManager.MuteAllEvents(isMute);
    }
}
