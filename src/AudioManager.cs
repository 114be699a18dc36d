/*
 * Plays background music and sound effects through the AudioSource on this object, loading clips
 * from Resources by name. Other code reaches it through the static accessor, which Awake fills.
 * Monster sounds are throttled so that no more than one plays per 0.1 seconds.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    private float lastmonsterTime;

    private AudioSource source;

    /// <summary>
    /// Holds whichever instance ran Awake last; it is null until then.
    /// </summary>
    private static AudioManager _instance;

	
    public static AudioManager GetInstance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
        source = GetComponent<AudioSource>();

    }

    void Update()
    {
    }

    //游戏中暂停播放背景音乐
    public void PauseBGM()
    {
        source.Pause();
    }

    //继续播放背景音乐
    public void ContinueBGM()
    {
        source.UnPause();
    }

    //游戏中停止播放背景音乐
    public void StopBGM()
    {
        source.Stop();
    }

    //游戏中更换背景音乐
    public void ChangeBGM(string bgmname)
    {
        if (source)
        {
            // Switching tracks always restores full volume first.
            SetVolume(1);
            // A missing name or an asset that is not a clip yields null.
            AudioClip music = Resources.Load("hylm/bgm/"+bgmname) as AudioClip;
            source.clip = music;
            // Playback of the new clip starts one second later.
            source.PlayDelayed(1);
        }
    }

    //获取一个声音资源
    public AudioClip GetSound(string soundname)
    {
        return Resources.Load("hylm/sound/" + soundname) as AudioClip;
    }

    //播放音效
    public void PlaySound(string soundname)
    {
        if (source)
        {
            AudioClip sound = Resources.Load("hylm/sound/"+soundname) as AudioClip;
            source.PlayOneShot(sound);
        }
    }

    //播放怪物音效
    public void PlayMonsterSound(string soundname)
    {
        // For example, calls at 5.00 and 5.05 seconds: the second is skipped because 0.05 is not
        // above 0.1.
        if (Time.time - lastmonsterTime > 0.1f)
        {
            if (source)
            {
                AudioClip sound = Resources.Load("hylm/sound/" + soundname) as AudioClip;
                source.PlayOneShot(sound);
            }
            // The timestamp updates even when there is no source, so the window still applies.
            lastmonsterTime = Time.time;

        }
        
    }

    //设置音量
    public void SetVolume(float v)
    {
        if (source)
        {
            source.volume = v;
        }
    }
}
