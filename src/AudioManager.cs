/*
 * Plays sound effects, background music and voice lines on one GameObject, using a fixed pool of
 * effect channels plus one music channel and one voice channel. A clip that is not cached yet
 * becomes a queued LoadItem. Update starts at most one Load coroutine at a time, which opens an
 * asset bundle, caches the clip in the sound or music dictionary and, if asked, plays it. Each
 * frame Update also expires timed sounds and runs a per-mode music state machine that picks and
 * repeats scene tracks. It then scales music volume for fade-in, fade-out and ducking under voice.
 * Names that fail to load go to loadFailedList and are refused afterwards, and SetSceneMusics
 * fills the track lists that scene and boss modes draw from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音效控制器
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Size of the effect channel pool; soundSources and sourceOccupy are allocated with this
    /// length and StopSound rejects indexes outside it.
    /// </summary>
    public const int MAX_AUDIOSOURCE_COUNT = 32;

    public class MaterialSound
    {
        public byte materialType = 1;
        public string soundName = string.Empty;
        public float soundDuration = -1;
    }
    /// <summary>
    /// Static, so it is shared by every AudioManager instance and outlives any one of them.
    /// </summary>
    public static Dictionary<byte, MaterialSound> materialSound = new Dictionary<byte, MaterialSound>();

    #region 类型定义
    //音效状态
    EMUSIC_TYPE currentMusicMode;
    /// <summary>
    /// Created in Start, so the musicVolume setter, StopMusic and the music state machine need
    /// Start to have run first.
    /// </summary>
    public AudioSource musicSource;
    public AudioSource voiceSource;

    /// <summary>
    /// Queued load request that carries every argument of Load, so Update can start the coroutine
    /// later with the same values; source is the reserved effect channel, or -1 for music and
    /// voice.
    /// </summary>
    class LoadItem
    {
        public LoadItem(string name, EAUDIO_TYPE audioType, bool autoPlay, float volume, float start = 0, int source = 0, float remain = 0)
        {
            this.name = name;
            this.audioType = audioType;
            this.autoPlay = autoPlay;
            this.volume = volume;
            this.start = start;
            this.source = source;
            this.remain = remain;
        }
        public string name;
        public EAUDIO_TYPE audioType;
        public bool autoPlay;
        public float start;
        public int source;
        public float remain;
        public float volume = 1.0f;
    }
    /// <summary>
    /// Loads run one at a time: Update dequeues only while isLoading is false, and Load sets it
    /// back to false when it ends.
    /// </summary>
    Queue<LoadItem> loadList = new Queue<LoadItem>();
    bool isLoading = false;

    /// <summary>
    /// One track and its play policy; starting stays true until MusicFadeUpdate finishes the
    /// fade-in, and UpdateMusic counts loopTimes down for scene tracks.
    /// </summary>
    class MusicItem
    { // 背景音乐
        public MusicItem(string name, int loopTimes, float startTime=0, float fadeIn=0, float fadeOut= 0)
        {
            this.name = name;
            this.loopTimes = loopTimes;
            this.startTime = startTime;
            this.fadeIn = fadeIn;
            this.fadeOut = fadeOut;
        }
        /// <summary>
        /// The copy starts with starting set to true, so each pick of a scene track fades in anew,
        /// and its loopTimes can be counted down without touching the list entry.
        /// </summary>
        public MusicItem(MusicItem source)
        {
            name = source.name;
            loopTimes = source.loopTimes;
            fadeIn = source.fadeIn;
            fadeOut = source.fadeOut;
        }
        public string name = string.Empty;
        public int loopTimes = 1; // <0 循环， 1 单次， >0 循环n次
        public float startTime = 0;
        public float fadeIn = 0;
        public float fadeOut = 0;

        public bool starting = true;
    }
    /// <summary>
    /// bgMusicList holds every scene track; bgMusicChoose holds those not yet picked in the current
    /// round and is refilled from bgMusicList when empty, so each track is picked once per round.
    /// </summary>
    List<MusicItem> bgMusicList = new List<MusicItem>();
    List<MusicItem> bgMusicChoose = new List<MusicItem>();
    /// <summary>
    /// Boss tracks; UpdateMusic picks from spMusicList at random in boss mode.
    /// </summary>
    List<MusicItem> spMusicList = new List<MusicItem>();
    List<MusicItem> spMusicChoose = new List<MusicItem>();
    /// <summary>
    /// Pause in seconds between scene tracks; copied into stopMusicTime whenever music starts and
    /// counted down by UpdateMusic after it stops.
    /// </summary>
    float sceneMusicDelay = 0.0f;

    /// <summary>
    /// A channel is free when it is not playing and its sourceOccupy flag is false; the flag covers
    /// the gap while a clip is still loading for that channel.
    /// </summary>
    AudioSource[] soundSources = new AudioSource[MAX_AUDIOSOURCE_COUNT];
    bool[] sourceOccupy = new bool[MAX_AUDIOSOURCE_COUNT];
    /// <summary>
    /// Time.time of the last music request; finish mode waits one second past it before checking
    /// whether the jingle is over.
    /// </summary>
    float playMusicTime;
    float stopMusicTime;
    float musicVol = 1.0f;
    float soundVol = 1.0f;
    /// <summary>
    /// True while a music request is in progress; PlayMusic(string) drops new requests until it is
    /// cleared, at once on a cache hit, by Load or LoadSound when loading ends, or by
    /// ClearAllAudio.
    /// </summary>
    bool isSwitching = false;
    MusicItem current_music = null;         // 当前应播放的音乐, null: 无需音乐
    MusicItem current_scene_music = null;   // 背景音乐中当前应播放的音乐
    /// <summary>
    /// Set by PlayMusic(EMUSIC_TYPE) and cleared at the end of every UpdateMusic, so it holds for
    /// one UpdateMusic pass after a mode change.
    /// </summary>
    bool musicDirty = false;

    EMUSIC_PLAY_MODE musicPlayMode = EMUSIC_PLAY_MODE.EMUSIC_PLAY_RANDOM;

    /// <summary>
    /// Timer for a sound played with a positive remain; UpdateSound subtracts frame time and stops
    /// the channel once remain drops below zero.
    /// </summary>
    class SoundPlayEvent
    {
        public SoundPlayEvent(int s, float t)
        {
            source = s;
            remain = t;
        }
        public int source = -1;
        public float remain = -1.0f;
    }
    List<SoundPlayEvent> soundItems = new List<SoundPlayEvent>();
    /// <summary>
    /// Finished events are collected here and removed after the loop, because removing from
    /// soundItems inside its own foreach would throw.
    /// </summary>
    List<SoundPlayEvent> removeList = new List<SoundPlayEvent>();

    //音效资源
    public class AudioInfo
    {
        public AudioClip audioClip;
        public AssetBundle assetBundle;
        /// <summary>
        /// Set on each play to the expected end time (Time.time plus clip length or remain), or to
        /// the negative remain for looping plays.
        /// </summary>
        public float lastPlay = 0;
        public string name = string.Empty;
    }

    /// <summary>
    /// Voice clips share soundDictionary with effects, so a name loaded as voice can also be played
    /// as an effect and the other way round.
    /// </summary>
    Dictionary<string, AudioInfo> soundDictionary = new Dictionary<string, AudioInfo>();
    Dictionary<string, AudioInfo> musicDictionary = new Dictionary<string, AudioInfo>();
    
    /// <summary>
    /// PlaySound, PlayVoice, LoadSound and the scene track picker all check this list, so a name
    /// that failed once is not tried again; ClearAllAudio leaves it as it is.
    /// </summary>
    List<string> loadFailedList = new List<string>();
    
    //播放模式
    bool is_voice_playing = false;
    /// <summary>
    /// Time.time when voiceSource last started or stopped; the 0.3 second duck ramp in
    /// MusicFadeUpdate is measured from it.
    /// </summary>
    float start_switch = 0.0f;

    #endregion


    
    /// <summary>
    /// Setting it applies at once to musicSource; MusicFadeUpdate multiplies each computed gain by
    /// it.
    /// </summary>
    public float musicVolume
    {
        get
        {
            return musicVol;
        }
        set
        {
            musicVol = value;
            musicSource.volume = musicVol;
        }
    }
    /// <summary>
    /// Applies to every AudioSource in the scene except musicSource, including voiceSource and
    /// sources on other objects; effect and voice plays also read it again when they start.
    /// </summary>
    public float soundVolume
    {
        get { return soundVol; }
        set
        {
            soundVol = value;
            AudioSource[] sources = GameObject.FindObjectsOfType<AudioSource>();
            foreach (AudioSource s in sources)
            {
                if (s != musicSource)
                {
                    s.volume = soundVol;
                }
            }
        }
    }

    
    /// <summary>
    /// Creates the effect channels, then the music and voice channels, then applies saved settings;
    /// LoadSoundValue must come after musicSource exists because the musicVolume setter writes to
    /// it.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < soundSources.Length; i++)
        {
            soundSources[i] = gameObject.AddComponent<AudioSource>();
        }
        musicSource = gameObject.AddComponent<AudioSource>();
        voiceSource = gameObject.AddComponent<AudioSource>();

        LoadSoundValue();
    }
    /// <summary>
    /// Maps the two on/off settings in Config to full or zero volume, with no level in between.
    /// </summary>
    public void LoadSoundValue()
    {
        bool isMusic = Config.GetIsMusic();
        bool isSoundEffect = Config.GetIsSoundEffect();
        if (isMusic == true)
        {
            musicVolume = 1.0f;
        }
        else
        {
            musicVolume = 0;
        }
        if (isSoundEffect == true)
        {
            soundVolume = 1.0f;
        }
        else
        {
            soundVolume = 0;
        }
    }
    /// <summary>
    /// Order each frame: expire timed sounds, advance the music state machine, apply fades to what
    /// it started, then start at most one pending load.
    /// </summary>
    void Update()
    {
        UpdateSound();
        UpdateMusic();
        MusicFadeUpdate();
        
        if (!isLoading && loadList.Count > 0)
        {
            LoadItem item = loadList.Dequeue();
            isLoading = true;
            StartCoroutine(Load(item.name, item.audioType, item.autoPlay, item.volume, item.start, item.source, item.remain));
        }
    }

    /// <summary>
    /// 处理音效播放时间
    /// </summary>
    void UpdateSound()
    {
        if (soundItems.Count < 1)
        {
            return;
        }
        // Example: a sound played with remain 2 is stopped on the first frame where the summed
        // deltaTime passes 2 seconds.
        foreach (SoundPlayEvent item in soundItems)
        {
            item.remain -= Time.deltaTime;
            if (item.remain < 0.0f)
            {
                StopSound(item.source);
                removeList.Add(item);
            }
        }
        foreach (SoundPlayEvent item in removeList)
        {
            soundItems.Remove(item);
        }
        removeList.Clear();
    }



    // 处理切换时的音量调节
    // 处理场景与角色切换时播放
    void UpdateMusic()
    {
        switch (currentMusicMode)
        {
            case EMUSIC_TYPE.EMUSIC_SCENE: // 背景音乐
                // Scene mode acts only while nothing is playing and no music request is pending.
                if (musicSource.isPlaying == false && isSwitching == false)
                {
                    // A new track is picked when none is chosen yet or the current one has used up
                    // its plays; otherwise the current one is played again.
                    if (current_scene_music == null || current_scene_music.loopTimes == 0)
                    {
                        // stopMusicTime was set to sceneMusicDelay when the last track started, so
                        // this countdown makes the silence between different tracks last that
                        // long.
                        stopMusicTime -= Time.deltaTime;
                        if (stopMusicTime <= 0 && bgMusicList.Count > 0)
                        {
                            if (bgMusicChoose.Count < 1)
                            {//重新选择音乐
                                bgMusicChoose = new List<MusicItem>(bgMusicList);
                            }

                            // In sequential mode index stays 0, so tracks come out in list order
                            // as bgMusicChoose shrinks from the front.
                            int index = 0;
                            if (musicPlayMode == EMUSIC_PLAY_MODE.EMUSIC_PLAY_RANDOM)
                            {
                                index = UnityEngine.Random.Range(0, bgMusicChoose.Count);
                            }
                            current_scene_music = new MusicItem(bgMusicChoose[index]);
                            bgMusicChoose.RemoveAt(index);

                            // A track that failed before gets loopTimes 0, so the next frame picks
                            // another track instead of trying to play it.
                            if (loadFailedList.Contains(current_scene_music.name) == true)
                            {
                                current_scene_music.loopTimes = 0;
                            }
                            else
                            {
                                Debuger.Log("=============选择新的音乐:" + current_scene_music.name);
                            }
                        }
                    }
                    else
                    {
                        if (loadFailedList.Contains(current_scene_music.name) == false)
                        {
                            Debuger.Log("=============播放旧的音乐:" + current_scene_music.name);
                            // Negative loopTimes loops the clip endlessly; otherwise each play
                            // uses one count. Example: loopTimes 2 plays, drops to 1, plays again,
                            // drops to 0, and the next stop leads to a new pick after the delay.
                            if (current_scene_music.loopTimes < 0)
                            {
                                PlayMusic(current_scene_music.name, true, 0, 0);
                            }
                            else
                            {
                                PlayMusic(current_scene_music.name, false, 0, 0);
                                current_scene_music.loopTimes--;
                            }
                        }
                    }
                    // current_music is the same object, so MusicFadeUpdate sees the decremented
                    // loopTimes and fades out the last play, and Load's check for the wanted music
                    // passes.
                    current_music = current_scene_music;
                }
                break;
            // On the pass right after the mode change the one-shot jingle is started; later, once
            // a second has passed since the request and the jingle has ended, the mode changes to
            // scene music.
            case EMUSIC_TYPE.EMUSIC_FINISH: // 结算音乐
                if (musicDirty)
                {
                    current_music = new MusicItem("ui/tongguan", 1, 0, 0, 0);
                    PlayMusic(current_music.name, false, 0, musicVol);
                }
                else if (Time.time - playMusicTime > 1.0f)
                {
                    if (musicSource.isPlaying == false)
                    {
                        PlayMusic(EMUSIC_TYPE.EMUSIC_SCENE);
                    }
                }
                break;
            case EMUSIC_TYPE.EMUSIC_BOSS: // 进入boss战特殊音乐
                // Boss tracks are played looped, so after the first start this runs again only if
                // playback stops; with no boss tracks current_music is null, which turns
                // MusicFadeUpdate off.
                if (musicSource.isPlaying == false && isSwitching == false)
                {
                    if (spMusicList.Count > 0)
                    {
                        current_music = spMusicList[UnityEngine.Random.Range(0, spMusicList.Count)];
                        PlayMusic(current_music.name, true, 0);
                    }
                    else
                    {
                        current_music = null;
                    }
                }
                break;
            // Looped login track with 3 second fades; its loopTimes of -1 means MusicFadeUpdate
            // never fades it out.
            case EMUSIC_TYPE.EMUSIC_LOGIN: // 登陆界面的音乐
                if (musicSource.isPlaying == false && isSwitching == false)
                {
                    current_music = new MusicItem("yy-zhujiemian1", -1, 0, 3, 3);
                    PlayMusic(current_music.name, true, 0);
                }
                break;
            case EMUSIC_TYPE.EMUSIC_ROLE: // 角色界面音乐
                break;
            // Runs every frame while this mode lasts, so music is stopped again on each Update.
            case EMUSIC_TYPE.EMUSIC_STOP: // 无音乐
                current_music = null;
                StopMusic();
                break;
        }
        musicDirty = false;
    }
    
    // 音乐淡入淡出
    void MusicFadeUpdate()
    {
        
        // Music volume is left alone when nothing is wanted or nothing is playing.
        if (current_music == null || musicSource.isPlaying == false)
        {
            // nothing to do
            return;
        }

        float ret = 1.0f;
        // Fade-in gain rises with playback position; example: fadeIn 10 at 4 seconds gives 0.4.
        // Past fadeIn it is capped and starting is cleared, so a loop that wraps time back to zero
        // does not fade in again.
        if (current_music.starting)
        {
            ret = musicSource.time / current_music.fadeIn;
            if (ret > 1)
            {
                ret = 1L;
                current_music.starting = false;
            }
        }
        else
        {
            ///////////////////////////////////////////////////////////////////////////////////////
            // 当前音乐播放完毕，准备淡出
            if (current_music.loopTimes == 0)
            {
                // 淡出
                float remain = musicSource.clip.length - musicSource.time;
                // Fade-out applies only on the last play: gain is time left divided by fadeOut,
                // capped at 1. Example: fadeOut 20 with 5 seconds left gives 0.25.
                ret = remain / current_music.fadeOut;
                if (ret > 1)
                {
                    ret = 1.0f;
                }
            }
        }

        // While voiceSource has volume, music ramps toward 0.1 over 0.3 seconds when a voice line
        // starts and back over 0.3 seconds after it ends; a change is detected against
        // is_voice_playing from the last frame. Lerp clamps its factor, so after 0.3 seconds the
        // gain stays at 0.1 or the fade value.
        if ( ret > 0.1f && voiceSource.volume > 0)
        {
            if (voiceSource.isPlaying)
            {
                if (!is_voice_playing)
                {
                    start_switch = Time.time;
                }
                ret = Mathf.Lerp(ret, 0.1f, (Time.time - start_switch) / 0.3f);
            }
            else
            {
                if (is_voice_playing)
                {
                    start_switch = Time.time;
                }
                ret = Mathf.Lerp(0.1f, ret, (Time.time - start_switch) / 0.3f);
            }

            is_voice_playing = voiceSource.isPlaying;
        }

        // The final volume is the fade and duck gain times the user music volume.
        musicSource.volume = ret * musicVol;
    }

    // 设置场景音乐
    public void SetSceneMusics(string[] bgMusics, string[] spMusics, EMUSIC_PLAY_MODE playMode = EMUSIC_PLAY_MODE.EMUSIC_PLAY_RANDOM, float playDelay = 0.0f)
    {
        // Stops the music and empties all four lists before refilling them from the new arrays.
        StopMusic();

        bgMusicList.Clear();
        spMusicList.Clear();
        bgMusicChoose.Clear();
        spMusicChoose.Clear();
        if (bgMusics != null)
        {
            foreach (string music in bgMusics)
            {
                // Each entry is an id, optionally followed by a colon and a play count; example:
                // "5:3" is the resource for id 5 with three plays, while "5" alone gets 2 plays as
                // a scene track and -1 (endless) as a boss track.
                string[] items = music.Split(':');
                int loopTimes = 2;
                if (items == null || items.Length < 1 || items[0].Length < 1)
                {
                    continue;
                }
                // A non-numeric id or count throws FormatException, which drops only that entry;
                // every accepted track gets a 10 second fade-in and a 20 second fade-out.
                try
                {
                    if (items.Length > 1)
                    {
                        loopTimes = int.Parse(items[1]);
                    }
                    MusicItem item = new MusicItem(Resource.GetResourceName(int.Parse(items[0])), loopTimes, 0, 10.0f, 20.0f);
                    bgMusicList.Add(item);
                    bgMusicChoose.Add(item);
                }
                catch (System.FormatException e)
                {
                    Debuger.Log(e.Message);
                }
            }
        }
        if (spMusics != null)
        {
            foreach (string music in spMusics)
            {
                string[] items = music.Split(':');
                int loopTimes = -1;
                if (items == null || items.Length < 1 || items[0].Length < 1)
                {
                    continue;
                }
                try
                {
                    if (items.Length > 1)
                    {
                        loopTimes = int.Parse(items[1]);
                    }
                    MusicItem item = new MusicItem(Resource.GetResourceName(int.Parse(items[0])),loopTimes, 0, 10.0f, 20.0f);
                    spMusicList.Add(item);
                    spMusicChoose.Add(item);
                }
                catch (System.FormatException e)
                {
                    Debuger.Log(e.Message);
                }
            }
        }
        // Resetting to stop mode means a following PlayMusic(EMUSIC_SCENE) is not ignored by its
        // same-mode check, even when scene mode was already active.
        currentMusicMode = EMUSIC_TYPE.EMUSIC_STOP;
        musicPlayMode = playMode;
        // Stored only here; it takes effect the next time music starts and copies it into
        // stopMusicTime.
        sceneMusicDelay = playDelay;
        current_music = null;
        current_scene_music = null;
    }
    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="musicType">音乐类型</param>
    public void PlayMusic(EMUSIC_TYPE musicType)
    {
        // Asking for the current mode again does nothing, so the running track is not restarted.
        if (currentMusicMode == musicType)
        {
            return;
        }
        // Zero makes scene mode pick its first track without waiting for sceneMusicDelay.
        stopMusicTime = 0;
        StopMusic();
        // Clearing current_music also makes any music load still in progress skip playing its
        // clip.
        current_music = null;
        musicDirty = true;
        currentMusicMode = musicType;
        if (musicSource)
        {
            // Scene and boss tracks start from volume 0 because MusicFadeUpdate raises them with
            // their fade-in.
            if (currentMusicMode == EMUSIC_TYPE.EMUSIC_SCENE || currentMusicMode == EMUSIC_TYPE.EMUSIC_BOSS)
            {
                musicSource.volume = 0;//设置为从0声音渐变
            }
            else
            {
                musicSource.volume = musicVolume;
            }
        }
        Debuger.Log("播放音乐类型:" + musicType);
    }
    /// <summary>
    /// Leaving the area changes nothing; boss music keeps playing until another mode is set.
    /// </summary>
    public void OnEnterBossArea(bool is_in)
    {
        if (is_in)
        {
            PlayMusic(EMUSIC_TYPE.EMUSIC_BOSS);
        }
    }

    /// <summary>
    ///  播放音效
    /// </summary>
    /// <param name="name">音效名称</param>
    /// <param name="start">播放起点</param>
    public int PlaySound(string name, float start = 0, float remain = 0)
    {
        // Returns the channel used, or -1 if refused. remain 0 plays the clip once; a positive
        // remain stops it after that many seconds, looping if it is longer than the clip; a
        // negative remain loops until stopped.
        return PlaySound(name, false, start, remain);
    }

    private int PlaySound(string name, bool loop, float start = 0, float remain = 0)
    {
        // Refused: an empty name, a start past a positive remain, or a name that failed to load
        // before.
        if (name == null || name.Length < 1 || (remain > 0 && start > remain) || loadFailedList.Contains(name))
        {
            return -1;
        }
        int source = GetAudioSourceIndex();
        if (source == -1)
        {
            return -1;
        }

        // Reserved at once so that another request in the same frame, or during a load, cannot
        // take this channel.
        sourceOccupy[source] = true; // 等待播放

        if (soundDictionary.ContainsKey(name))
        {
            soundSources[source].volume = soundVolume;
            soundSources[source].clip = soundDictionary[name].audioClip;
            // Example: remain 5 on a 2 second clip loops it and UpdateSound stops it after 5
            // seconds; remain 1 plays it unlooped and stops it after 1 second.
            soundSources[source].loop = (remain > soundSources[source].clip.length || remain < 0);
            soundSources[source].Play();
            Debuger.Log("audio sound : " + name + " volume " + soundSources[source].volume);
            soundSources[source].time = start;
            // Released right away because isPlaying now keeps the channel busy.
            sourceOccupy[source] = false; // 已经可以重新使用

            if (remain == 0)
            {
                //play a circle
                soundDictionary[name].lastPlay = Time.time + soundSources[source].clip.length;
            }
            else if (remain > 0)
            {
                //play times
                soundDictionary[name].lastPlay = Time.time + remain;
                soundItems.Add(new SoundPlayEvent(source, remain));
            }
            else
            {
                soundDictionary[name].lastPlay = remain;//play loop
            }
        }
        else
        {
            // On a cache miss the channel stays reserved until Load ends; the index is returned
            // now although sound starts later, or not at all if loading fails.
            LoadSound(name, EAUDIO_TYPE.EAUDIO_SOUND, true, soundVolume, start, source, remain);
        }

        return source;
    }
    /// <summary>
    /// 获得空闲的AudioSource序号
    /// </summary>
    /// <returns></returns>
    private int GetAudioSourceIndex()
    {
        // Returns the first free channel in index order, or -1 when every channel is playing or
        // reserved.
        int index = -1;
        for (int i = 0; i < MAX_AUDIOSOURCE_COUNT; i++)
        {
            if (soundSources[i].isPlaying == false && sourceOccupy[i] == false)
            {
                index = i;
                break;
            }
        }
        if (index < 0)
        {
            Debuger.Log("音源不足无法播放:" + name);
        }
        return index;
    }
    /// <summary>
    /// 播放旁白
    /// </summary>
    public void PlayVoice(string name)
    {
        if (name == null || name.Length < 1 || loadFailedList.Contains(name))
        {
            return;
        }
        // A voice line always plays once from the start on the single voiceSource, replacing any
        // line already playing.
        if (soundDictionary.ContainsKey(name))
        {
            voiceSource.volume = soundVolume;
            voiceSource.clip = soundDictionary[name].audioClip;
            voiceSource.loop = false;
            voiceSource.time = 0;
            voiceSource.Play();
        }
        else
        {
            
            // Source -1 tells Load there is no effect channel to release.
            LoadSound(name, EAUDIO_TYPE.EAUDIO_VOICE, true, soundVolume, 0, -1);
        }
    }

    /// <summary>
    /// Plays a clip handed in by the caller without caching it.
    /// </summary>
    public void PlayVoice(AudioClip audio_clip)
    {
        if (audio_clip == null)
        {
            return;
        }
        voiceSource.volume = soundVolume;
        voiceSource.clip = audio_clip;
        voiceSource.loop = false;
        voiceSource.time = 0;
        voiceSource.Play();
    }

    /// <summary>
    /// 停止音效
    /// </summary>
    /// <param name="source">序号</param>
    public void StopSound(int source)
    {
        // Indexes out of range, including the -1 of a refused PlaySound, are ignored.
        if (source < 0 || source >= MAX_AUDIOSOURCE_COUNT)
        {
            return;
        }
        soundSources[source].Stop();
    }
    /// <summary>
    /// Only one music request is handled at a time; isSwitching stays true until playback starts
    /// from cache or the load ends, and requests arriving meanwhile are dropped.
    /// </summary>
    private void PlayMusic(string name, bool loop, float start, float volume = 0)
    {
        if (name == null || name.Length < 1)
        {
            return;
        }
        if (isSwitching)
        {
            return;
        }
        isSwitching = true;
        StopMusic();
        if (musicDictionary.ContainsKey(name))
        {
            musicSource.volume = musicVolume;
            musicSource.clip = musicDictionary[name].audioClip;
            musicSource.loop = loop;
            musicSource.Play();
            Debuger.Log("audio music : " + name + " volume " + musicVol);
            musicSource.time = start;
            // Restarts the pause countdown used between scene tracks.
            stopMusicTime = sceneMusicDelay;
            isSwitching = false;
        }
        else
        {
            // loop becomes remain -1 so Load turns looping on; otherwise remain 0 leaves it off.
            LoadSound(name, EAUDIO_TYPE.EAUDIO_MUSIC, true, volume, start, -1, loop ? -1 : 0);
        }
        playMusicTime = Time.time;
    }
    /// <summary>
    /// Returns 0 without a music channel or clip, which includes after StopMusic has cleared it.
    /// </summary>
    public float CurrentMusicTime()
    {
        if (musicSource == null || musicSource.clip == null)
        {
            return 0;
        }
        return musicSource.time;
    }
    /// <summary>
    /// Clearing the clip also makes CurrentMusicTime report 0.
    /// </summary>
    public void StopMusic()
    {
        musicSource.Stop();
        musicSource.clip = null;
    }

    // 删除特定音效
    public void UnLoadSound(string name)
    {
        if (name == null || name.Length < 1)
        {
            return;
        }
        // Matching by clip name works because Load renames each clip to its lookup name.
        foreach (AudioSource s in soundSources)
        {
            if (s.clip)
            {
                if (s.clip.name == name)
                {
                    s.Stop();
                    s.clip = null;
                }
            }
        }
        // Only soundDictionary is touched, so music clips are not unloaded here.
        if (soundDictionary.ContainsKey(name))
        {
            // Unloading the clip frees it, so every channel using it is stopped and
            // cleared first.
            Resources.UnloadAsset(soundDictionary[name].audioClip);
            soundDictionary[name].audioClip = null;
            soundDictionary.Remove(name);
        }
        Debuger.Log("audio unload : " + name);
    }

    /// <summary>
    /// Mutes every non-music AudioSource in the scene, drops queued loads, empties all channels and
    /// both caches; effect and voice channels get soundVolume back on their next play.
    /// </summary>
    public void ClearAllAudio()
    {
        AudioSource[] sources = GameObject.FindObjectsOfType<AudioSource>();
        foreach (AudioSource s in sources)
        {
            if (s != musicSource)
            {
                s.volume = 0f;
            }
        }
        
        // Only queued requests are dropped; a Load already running still finishes and caches its
        // clip.
        loadList.Clear();
        isSwitching = false;
        foreach (AudioSource s in soundSources)
        {
            s.Stop();
            s.clip = null;
        }
        musicSource.Stop();
        musicSource.clip = null;
        foreach (AudioInfo info in soundDictionary.Values)
        {
            info.audioClip = null;
        }
        soundDictionary.Clear();
        foreach (AudioInfo info in musicDictionary.Values)
        {
            info.audioClip = null;
        }
        musicDictionary.Clear();
    }
    void OnApplicationQuit()
    {
        ClearAllAudio();
    }

    /// <summary>
    /// Requests for the same name can be queued twice; the second finds the clip cached when its
    /// Load runs and only plays it.
    /// </summary>
    private void LoadSound(string name, EAUDIO_TYPE audioType, bool autoPlay, float volume, float start = 0, int source = 0, float remain = 0)
    {
        if (loadFailedList.Contains(name))
        {
            // A music request that loads nothing lets the next one through.
            if (audioType == EAUDIO_TYPE.EAUDIO_MUSIC)
            {
                isSwitching = false;
            }
            return;
        }
        loadList.Enqueue(new LoadItem(name, audioType, autoPlay, volume, start, source, remain));
    }
    /// <summary>
    /// Picks the cache by type, loads the clip if it is missing, plays it if asked, then releases
    /// the effect channel, the music request flag and the loader flag.
    /// </summary>
    private IEnumerator Load(string name, EAUDIO_TYPE audioType, bool autoPlay, float volume, float start, int source = 0, float remain = 0)
    {
        Dictionary<string, AudioInfo> audioDictionarys = null;

        switch (audioType)
        {
            case EAUDIO_TYPE.EAUDIO_SOUND:
                audioDictionarys = soundDictionary;
                break;
            case EAUDIO_TYPE.EAUDIO_MUSIC:
                audioDictionarys = musicDictionary;
                break;
            case EAUDIO_TYPE.EAUDIO_VOICE:
                audioDictionarys = soundDictionary;
                break;
        }


        if (audioDictionarys.ContainsKey(name) == false)
        {
            string fileUrl = Resource.R_DIR + "au/" + name;
            // With external resources the bundle is downloaded with WWW from the path; otherwise
            // its bytes are read from a TextAsset in Resources and opened from memory.
            if (Config.EXTERNAL_RES == true)
            {
                WWW www = new WWW(fileUrl);
                yield return www;
                if (www.error == null)
                {
                    try
                    {
                        AssetBundle ab = www.assetBundle;
                        AudioInfo info = new AudioInfo();
                        info.assetBundle = ab;
                        // The bundle's main asset is taken as the clip and renamed to the lookup
                        // name, which UnLoadSound matches against.
                        info.audioClip = (AudioClip)ab.mainAsset;
                        info.name = name;
                        info.audioClip.name = info.name;
                        audioDictionarys.Add(name, info);

                        // Unload(false) releases the bundle but keeps the already loaded clip.
                        info.assetBundle.Unload(false);
                    }
                    catch (Exception e)
                    {
                        // A null bundle or a main asset that is not an AudioClip ends up here and
                        // marks the name as failed.
                        Debuger.LogError(e.Message);
                        loadFailedList.Add(name);
                    }
                }
                else
                {
                    Debuger.Log("音频文件 : " + name + " 加载错误!" + (www.error != null ? www.error : string.Empty));
                    loadFailedList.Add(name);
                }
            }
            else
            {
                TextAsset data = (TextAsset)Resources.Load(fileUrl, typeof(TextAsset));
                if (data == null)
                {
                    Debuger.LogError("空资源=" + fileUrl);
                    loadFailedList.Add(name);
                }
                else
                {
                    AssetBundleCreateRequest abRequest = AssetBundle.CreateFromMemory(data.bytes);
                    yield return abRequest;

                    if (abRequest != null)
                    {
                        try
                        {
                            AssetBundle ab = abRequest.assetBundle;
                            AudioInfo info = new AudioInfo();
                            info.assetBundle = ab;
                            info.audioClip = (AudioClip)ab.mainAsset;
                            info.name = name;
                            info.audioClip.name = info.name;
                            audioDictionarys.Add(name, info);

                            info.assetBundle.Unload(false);
                        }
                        catch (Exception e)
                        {
                            Debuger.LogError(e.Message);
                            loadFailedList.Add(name);
                        }
                    }
                    else
                    {
                        loadFailedList.Add(name);
                    }
                }
                // The TextAsset with the bundle bytes is not kept after this point.
                Resources.UnloadAsset(data);
                data = null;
            }
        }

        // Play only after a successful load; on failure nothing plays, but the channel reservation
        // and the busy flags below are still released.
        // Music plays only while it is still the wanted one: a scene change during the load
        // or a mode change (both clear current_music) must not start the previous music.
        if (autoPlay && audioDictionarys.ContainsKey(name) && (audioType != EAUDIO_TYPE.EAUDIO_MUSIC || (current_music != null && current_music.name == name)))
        {
            AudioInfo info = audioDictionarys[name];
            if (audioType == EAUDIO_TYPE.EAUDIO_SOUND)
            {
                // Effects use the volume captured when the request was made, not the soundVolume
                // in effect now.
                soundSources[source].volume = volume;
                soundSources[source].clip = info.audioClip;
                soundSources[source].loop = (remain > soundSources[source].clip.length || remain < 0);
                soundSources[source].Play();
                Debuger.Log("audio sound : " + name + " volume " + volume);
                soundSources[source].time = start;

                if (remain == 0)
                {
                    //play a circle
                    info.lastPlay = Time.time + soundSources[source].clip.length;
                }
                else if (remain > 0)
                {
                    soundItems.Add(new SoundPlayEvent(source, remain));//play times
                    info.lastPlay = Time.time + remain;
                }
                else
                {
                    info.lastPlay = remain;//play loop
                }
            }
            else if (audioType == EAUDIO_TYPE.EAUDIO_MUSIC)
            {
                // This is the volume passed to PlayMusic(string); MusicFadeUpdate sets the music
                // volume again on later frames.
                musicSource.volume = volume;
                musicSource.clip = musicDictionary[name].audioClip;
                musicSource.loop = (remain > musicSource.clip.length || remain < 0);
                musicSource.Play();
                Debuger.Log("audio music : " + name + " volume " + musicVol);
                musicSource.time = start;
                stopMusicTime = sceneMusicDelay;
            }
            else
            {
                voiceSource.volume = volume;
                voiceSource.clip = info.audioClip;
                voiceSource.loop = false;
                voiceSource.time = 0;
                voiceSource.Play();
            }
        }
        // -1 marks music and voice requests, which hold no effect channel.
        if (source != -1)
        {
            sourceOccupy[source] = false;//允许此音源再次播放
        }

        // Clearing isSwitching here lets the next music request through after a music load,
        // whether it succeeded or failed.
        if (audioType == EAUDIO_TYPE.EAUDIO_MUSIC)
        {
            isSwitching = false;
        }
        isLoading = false;
    }
}
