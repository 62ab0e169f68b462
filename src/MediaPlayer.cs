/*
 * Plays the game's music and sound effects from one object that survives scene loads and is
 * reachable through the static Instace. Awake loads the saved volume into Global.volume and
 * subscribes to PlayerData.volumeChange. Start maps sound names to clips, and OnDestroy saves the
 * volume and unsubscribes. PlaySound and PlayBGM look clips up by those names, so they work only
 * after Start has filled the map.
 */
using UnityEngine;
using System.Collections.Generic;

public class MediaPlayer : MonoBehaviour
{
    public AudioClip angry;
    public AudioClip fangry;
    public AudioClip boom;
    public AudioClip caught;
    public AudioClip diamond;
    public AudioClip guoguan;
    public AudioClip laugh;
    public AudioClip shibai;
    public AudioClip toumaojinxing;
    public AudioClip count;
    public AudioClip login;
    public AudioClip chuangguan;
    public AudioClip tianti;

    public AudioSource musicPlayer;

    public AudioSource[] soundSources = new AudioSource[3];

    private Dictionary<string, AudioClip> soundsDic = new Dictionary<string, AudioClip>();

    private static MediaPlayer _instance;
    /// <summary>
    /// Set by the latest Awake; null until one has run.
    /// </summary>
    public static MediaPlayer Instace
    {
        get { return _instance; }
    }

    private int currentSource;

    void Awake()
    {
        Global.volume = PlayerPrefs.GetFloat("volume", 1.0f);
        _instance = this;
        DontDestroyOnLoad(gameObject);
        AddEvent();
    }

    void AddEvent()
    {
        PlayerData.volumeChange += ChangeMusicVolume;
    }

    void DeleteEvent()
    {
        PlayerData.volumeChange -= ChangeMusicVolume;
    }

    void OnDestroy()
    {
        PlayerPrefs.SetFloat("volume", Global.volume);
        DeleteEvent();
    }

    void ChangeMusicVolume()
    {
        // Applied through Loom.QueueOnMainThread because the volume event may be raised off the
        // main thread.
        Loom.QueueOnMainThread(() =>
        {
            musicPlayer.volume = Global.volume;
            Debug.Log("change music volume="+Global.volume);
        });
    }


	void Start () {
        soundsDic.Add("angry", angry);
        soundsDic.Add("fangry", fangry);
        soundsDic.Add("boom", boom);
        // The key "catch" maps to the caught clip, so callers must use "catch".
        soundsDic.Add("catch", caught);
        soundsDic.Add("diamond", diamond);
        soundsDic.Add("guoguan", guoguan);
        soundsDic.Add("shibai", shibai);
        soundsDic.Add("toumaojinxing", toumaojinxing);
        soundsDic.Add("count", count);
        soundsDic.Add("login", login);
        soundsDic.Add("chuangguan", chuangguan);
        soundsDic.Add("tianti", tianti);
        musicPlayer.volume = Global.volume;
        Debug.Log("change music volume=" + Global.volume);
	}



    /// <summary>
    /// Moves to the next source before playing and wraps at the array end. With three sources, the
    /// first call uses index 1, then 2, then 0, so up to three one-shots overlap. An unknown name
    /// throws.
    /// </summary>
    public void PlaySound(string soundName)
    {
        if (++currentSource == soundSources.Length)
        {
            currentSource = 0;
        }
       soundSources[currentSource].PlayOneShot(soundsDic[soundName], Global.volume);
    }

    public void PlayBGM(string soundName)
    {
        musicPlayer.clip = soundsDic[soundName];
        musicPlayer.Play();
    }

    public void PlayVibrate()
    {
    }
}
