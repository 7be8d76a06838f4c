/*
 * Plays sound effects and background music through Unity AudioSources. Each sound is registered
 * under a play name that maps to a Resources path, and each registered name owns a pool of five
 * volume-weighted slots that caps how many one-shot plays of it overlap; Update counts the slot
 * timers down and returns finished slots to the pool. BGM goes through StockBGMClass, which keeps
 * one BgmPlayer per resource and cross-fades from the current track to the next, while SEStockList
 * queues delayed SE plays and a separate looping AudioSource plays one SE at a time. Initialize
 * must run before RegistAudio, because it clears every registration, and Update must be called
 * regularly for fades, queued SEs and slot timers to advance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GALMEZA;

public class AudioManager : Singleton<AudioManager> {
    private const float DEFAULT_FADE_TIME = 3f;

    /// <summary>
    /// Per-slot state for one concurrent play of a sound: a fixed index that orders slots from
    /// loudest to quietest, the seconds left before the slot is free again, and the volume scale
    /// its play uses.
    /// </summary>
    private class SeInfo
    {
        public SeInfo(int index, float curTime, float volume)
        {
            this.Index = index;
            this.CurrentTime = curTime;
            this.Volume = volume;
        }


        public int Index { get; set; }
        public float CurrentTime { get; set; }
        public float Volume { get; set; }
    }

    private bool m_Initiliazed;

    /// <summary>
    /// Holds one registered sound: its Resources path, the lazily loaded clip and a pool of
    /// MaxSeNum slots that move from StockList to PlayingList while a play lasts. StockList is
    /// sorted by index, so the next play always takes the loudest free slot.
    /// </summary>
    private class AudioInfo
    {
        public AudioInfo(string resourceName, string playName)
        {
            this.ResourceName = resourceName;
            this.PlayName = playName;
            this.StockList = new SortedList<int, SeInfo>();
            this.PlayingList = new List<SeInfo>();
            this.InitVolume = 0.5F;
            this.MaxSeNum = 5;
            // InitVolume and MaxSeNum must be set before this call because the rate solver reads
            // both; Attenuate is chosen so the slot volumes, InitVolume times Attenuate to the
            // powers 0 to MaxSeNum-1, add up to 1.
            this.Attenuate = i_CalcAttenuateRate();
            for (int i = 0; i < MaxSeNum; ++i)
            {
                // Slot i plays at InitVolume * Attenuate^i. With InitVolume 0.5 the rate is about
                // 0.52, so the slots are about 0.5, 0.26, 0.13, 0.07 and 0.04.
                SeInfo info = new SeInfo(i, 0, InitVolume * Mathf.Pow(this.Attenuate, i));
                this.StockList.Add(info.Index, info);
            }
        }

        public string ResourceName { get; set; }
        public string PlayName { get; set; }
        public SortedList<int, SeInfo> StockList { get; set; }
        public List<SeInfo> PlayingList { get; set; }
        public int MaxSeNum { get; set; }
        public float InitVolume { get; set; }
        public float Attenuate { get; set; }
        public AudioClip Clip { get; set; }
        /// <summary>
        /// Solves (1 - p^n) / (1 - p) = 1 / InitVolume for p by Newton's method; the left side is
        /// the geometric sum 1 + p + ... + p^(n-1) and the second lambda is its derivative.
        /// Starting from 0.9 keeps p away from 1, where the denominator is zero. With n = 5 and
        /// InitVolume 0.5 the sum must reach 2, which p near 0.52 gives.
        /// </summary>
        private float i_CalcAttenuateRate()
        {
            float n = this.MaxSeNum;
            return NewtonMethod.Run((p) => {
                return (1f - Mathf.Pow(p, n)) / (1f - p) - 1f / InitVolume;
            }, (p) => {
                float denom = 1f - p;
                float first = -n * Mathf.Pow(p, n - 1) / denom;
                float second = (1f - Mathf.Pow(p, n)) / denom / denom;
                return first + second;
            },
            0.9f, 100);
        }
        /// <summary>
        /// Empties both lists, so the pool has no slots left and any later play of this sound
        /// returns false.
        /// </summary>
        public void FinalizeAudioInfo()
        {
            this.StockList.Clear();
            this.PlayingList.Clear();
        }
    }
    /// <summary>
    /// Registered sounds keyed by play name, not by resource path; the BGM side looks the name up
    /// here and then keys its own players by ResourceName.
    /// </summary>
    private Dictionary<string, AudioInfo> m_Audios = new Dictionary<string, AudioInfo>();

    private bool IsMuteBGM = false;
    private bool IsMuteSE = false;

    /// <summary>
    /// Takes the starting mute flags from Global and creates the SE reservation queue. No
    /// AudioSource exists until Initialize runs, so the SE methods and the isMuteSE setter need
    /// Initialize first.
    /// </summary>
    public AudioManager()
    {
        this.IsMuteBGM = Global.GetInstance().isBGMMuteFlg;
        this.IsMuteSE = Global.GetInstance().isSFXMuteFlg;
        BGMVolume = 1f;
        SEVolume = 1f;
        m_SeStockList = new SEStockList();
        m_SeStockList.Initialze();
    }

    /// <summary>
    /// Registers a sound under playName and solves its slot volumes right away; the clip itself is
    /// loaded on first play. A second registration of the same playName makes Dictionary.Add throw
    /// ArgumentException, which the ExceptionPG catch does not handle. Registrations made before
    /// Initialize are lost, since Initialize clears m_Audios.
    /// </summary>
    public void RegistAudio(string resourceName, string playName) {
        try {
            DebugPG.Assert(!this.m_Audios.ContainsKey(playName), "重複したオーディオを登録しようとしています。");
            this.m_Audios.Add(playName, new AudioInfo(resourceName, playName));
        }
        catch (ExceptionPG e) {
            e.DumpLogAndBreak(Environment.StackTrace);
        }
    }

    /// <summary>
    /// Plays one overlapping copy of a registered sound at the loudest free slot's volume. Returns
    /// false when SE is muted, the name is unknown or all five slots are busy. The slot stays in
    /// PlayingList for the clip's length: three quick plays get volume scales of about 0.5, 0.26
    /// and 0.13, and the next play after the first one ends gets 0.5 again.
    /// </summary>
    public bool playSe(string playName)
    {
        if (isMuteSE)
        {
            return false;
        }
        try
        {
            DebugPG.Assert(m_Initiliazed);
        }
        catch (ExceptionPG e)
        {
            e.DumpLogAndBreak(Environment.StackTrace);
        }

        if (!this.m_Audios.ContainsKey(playName)) {
            return false;
        }

        var audioInfo = this.m_Audios[playName];
        // Loads the clip on first use and caches it, so later plays skip Resources.Load.
        if (audioInfo.Clip == null) {
            audioInfo.Clip = Resources.Load(audioInfo.ResourceName) as AudioClip;
        }

        var time = audioInfo.Clip.length;

        if (audioInfo.StockList.Count > 0) {
            var info = audioInfo.StockList.Values[0];
            info.CurrentTime = time;
            audioInfo.PlayingList.Add(info);
            audioInfo.StockList.Remove(info.Index);
            this.audioSource.PlayOneShot(audioInfo.Clip, info.Volume);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same slot bookkeeping as playSe, but the one-shot uses a volume scale of 1 instead of the
    /// slot's volume, so here the slots only cap how many copies overlap.
    /// </summary>
    public bool playSe2(string playName)
    {
        if (isMuteSE)
        {
            return false;
        }
        try
        {
            DebugPG.Assert(m_Initiliazed);
        }
        catch (ExceptionPG e)
        {
            e.DumpLogAndBreak(Environment.StackTrace);
        }

        if (!this.m_Audios.ContainsKey(playName))
        {
            return false;
        }

        var audioInfo = this.m_Audios[playName];
        if (audioInfo.Clip == null)
        {
            audioInfo.Clip = Resources.Load(audioInfo.ResourceName) as AudioClip;
        }

        // If reading the length throws, as with a clip that failed to load, time stays 0 and the
        // slot returns to the pool on the next Update.
        var time = 0.0f;
        try
        {
            time = audioInfo.Clip.length;
        }
        catch
        {
            Debug.Log("playname = "+playName);
        }


        if (audioInfo.StockList.Count > 0)
        {
            var info = audioInfo.StockList.Values[0];
            info.CurrentTime = time;
            audioInfo.PlayingList.Add(info);
            audioInfo.StockList.Remove(info.Index);
            this.audioSource.PlayOneShot(audioInfo.Clip);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same as playSe2, but with the caller's volume scale; SEStockList uses this overload when a
    /// reserved SE comes due.
    /// </summary>
    public bool playSe2(string playName, float volume)
    {
        if (isMuteSE)
        {
            return false;
        }
        try
        {
            DebugPG.Assert(m_Initiliazed);
        }
        catch (ExceptionPG e)
        {
            e.DumpLogAndBreak(Environment.StackTrace);
        }

        if (!this.m_Audios.ContainsKey(playName))
        {
            return false;
        }

        var audioInfo = this.m_Audios[playName];
        if (audioInfo.Clip == null)
        {
            audioInfo.Clip = Resources.Load(audioInfo.ResourceName) as AudioClip;
        }

        var time = audioInfo.Clip.length;

        if (audioInfo.StockList.Count > 0)
        {
            var info = audioInfo.StockList.Values[0];
            info.CurrentTime = time;
            audioInfo.PlayingList.Add(info);
            audioInfo.StockList.Remove(info.Index);
            this.audioSource.PlayOneShot(audioInfo.Clip, volume);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stops the AudioSource shared by every registered sound, not just playName's. Its slots stay
    /// in PlayingList until their timers run out, so the slot cap still counts them.
    /// </summary>
    public bool stopSe(string playName)
    {
        try
        {
            DebugPG.Assert(m_Initiliazed);
        }
        catch (ExceptionPG e)
        {
            e.DumpLogAndBreak(Environment.StackTrace);
        }
        if (!this.m_Audios.ContainsKey(playName))
        {
            return false;
        }
        this.audioSource.Stop();
        return true;
    }

	/// <summary>
	/// Looks up the play name, then hands its resource path to StockBGMClass, which starts the
	/// cross-fade. An unregistered name starts nothing, but the mute step still runs. When BGM is
	/// muted, SetMute then zeroes the current and fading tracks.
	/// </summary>
	public void PlayBgm(string bgmName, float fadeTime) {

		if (m_Audios.ContainsKey (bgmName)) {
			m_StockBGM.PlayBGM (m_Audios [bgmName].ResourceName, fadeTime);
		}

		if (isMuteBGM) {
			m_StockBGM.SetMute ();
		}
    }

    /// <summary>
    /// Keeps one BgmPlayer per resource path and tracks at most two active tracks by name: the
    /// current one and the one fading out. An empty string means no track.
    /// </summary>
    private class StockBGMClass
    {
        Dictionary<string, BgmPlayer> m_BGMs = new Dictionary<string, BgmPlayer>();
        string m_CurrentBGMName = string.Empty;
        string m_FadeoutBGMName = string.Empty;

        public StockBGMClass()
        {
        }

        /// <summary>
        /// Creates and loads a player ahead of time without playing it; a path already held is left
        /// as it is.
        /// </summary>
        public void StockBGMs(string resName)
        {
            if (m_BGMs.ContainsKey(resName))
            {

            }
            else {
                BgmPlayer bgm = new BgmPlayer(resName);
                m_BGMs.Add(resName, bgm);
            }
        }

        public void PlayBGM(string resName,float fadetime)
        {

            // The old fading track is cut here only when it is a third track: if it equals the
            // current name it is handled below, and if it equals resName it is about to play
            // again. PauseBgm turns its FadeOut into Pause, whose StopBgm stops the source and
            // returns to Wait; StopBgm on FadeOut alone does nothing.
            if (m_FadeoutBGMName != string.Empty && m_FadeoutBGMName != m_CurrentBGMName && m_FadeoutBGMName != resName)
            {
                // A track still fading out is no longer updated once another takes its place, so
                // it is stopped at once.
                m_BGMs[m_FadeoutBGMName].PauseBgm();
                m_BGMs[m_FadeoutBGMName].StopBgm(0f);
            }
            // The current track becomes the fading one, with the same fade time as the new track's
            // fade-in. Playing the current name again moves that one player into FadeOut and then
            // straight into FadeIn.
            if (m_CurrentBGMName != string.Empty)
            {
                m_FadeoutBGMName = m_CurrentBGMName;
                if (m_BGMs[m_FadeoutBGMName] != null)
                {
                    m_BGMs[m_FadeoutBGMName].StopBgm(fadetime);
                }
            }
            m_CurrentBGMName = resName;
            if (m_BGMs.ContainsKey(resName))
            {
                m_BGMs[resName].PlayBgm(fadetime);
            }
            else
            {
                BgmPlayer bgm = new BgmPlayer(resName);
                bgm.PlayBgm(fadetime);
                m_BGMs.Add(resName, bgm);
            }
        }

        /// <summary>
        /// Advances the fade timers of both named tracks; a track no longer named here stops
        /// changing volume.
        /// </summary>
        public void ExecUpdate()
        {
            if (m_FadeoutBGMName != string.Empty)
            {
                m_BGMs[m_FadeoutBGMName].Update();
            }
            if (m_CurrentBGMName != string.Empty)
            {
                m_BGMs[m_CurrentBGMName].Update();
            }
        }

        /// <summary>
        /// Destroys every player's objects and forgets both track names, so the next PlayBGM loads
        /// its clip again.
        /// </summary>
        public void FinalizeList()
        {
            List<string> keys= new List<string>(m_BGMs.Keys);
            for (int i = 0; i < keys.Count;i++)
            {
                m_BGMs[keys[i]].FinalizeBgm();
            }
            m_BGMs.Clear();
            m_CurrentBGMName = string.Empty;
            m_FadeoutBGMName = string.Empty;
        }

        /// <summary>
        /// Sets volume to 0 once; a fade-in keeps it there because it scales by bgmVolume, which
        /// reads 0 while BGM is muted.
        /// </summary>
        public void SetMute()
        {
            if (m_FadeoutBGMName != string.Empty)
            {
                m_BGMs[m_FadeoutBGMName].Volume = 0.0f;
            }
            if (m_CurrentBGMName != string.Empty)
            {
                m_BGMs[m_CurrentBGMName].Volume = 0.0f;
            }
        }
    }

    StockBGMClass m_StockBGM = new StockBGMClass();

	/// <summary>
	/// Runs in this order: due SE reservations, BGM fades, then slot timers. Every timer uses
	/// Time.deltaTime, so each advances only as far as Update is called.
	/// </summary>
	public void Update(){
        if (m_SeStockList != null)
        {
            m_SeStockList.ExecUpdate();
        }
        m_StockBGM.ExecUpdate();

        foreach (var audioInfo in this.m_Audios.Values) {
            // A new list replaces PlayingList because removing from it inside the foreach would
            // throw. A slot whose time reaches 0 or below goes back into StockList under its own
            // index, which is free again.
            var list = new List<SeInfo>();
            foreach (var seInfo in audioInfo.PlayingList) {
                seInfo.CurrentTime -= Time.deltaTime;
                if (seInfo.CurrentTime > 0) {
                    list.Add(seInfo);
                }
                else {
                    audioInfo.StockList.Add(seInfo.Index, seInfo);
                    list.Remove(seInfo);
                }
            }
            audioInfo.PlayingList = list;
        }
	}

	/// <summary>
	/// FinalizeAudio runs first, so Initialize also clears every registered sound and BGM player;
	/// calls to RegistAudio belong after it. It then creates the GameObject and AudioSource that
	/// every one-shot SE plays through, and rebuilds the looping SE source.
	/// </summary>
	public void Initialize() {
        FinalizeAudio();
        m_Initiliazed = true;
        // 必要なコンポーネントを持つ無のオブジェクト生成
        this.PlayObject = new GameObject("AudioManager");
        this.audioSource = PlayObject.AddComponent<AudioSource>();
        m_SeStockList.Destroy();
        SingleSeLoopInitialize();
    }

    /// <summary>
    /// Tears down BGM players, slot pools, queued reservations and registrations, then the looping
    /// source and the one-shot source with its GameObject.
    /// </summary>
    public void FinalizeAudio()
    {
        m_Initiliazed = false;
        m_StockBGM.FinalizeList();

        foreach (var audioInfo in this.m_Audios.Values)
        {
            audioInfo.FinalizeAudioInfo();
        }
        m_SeStockList.Destroy();
        this.m_Audios.Clear();
        SingleSeLoopFinalize();
        // 破棄!!!
        UnityEngine.Object.Destroy(audioSource);
        UnityEngine.Object.Destroy(this.PlayObject);
    }

    public void SetVolumeSE(float volume)
    {
        try
        {
            DebugPG.Assert(m_Initiliazed);
        }
        catch (ExceptionPG e)
        {
            e.DumpLogAndBreak(Environment.StackTrace);
        }
        // Stores the volume that unmuting restores; while muted the source stays silent.
        SEVolume = volume;
        if (!IsMuteSE)
        {
            this.audioSource.volume = volume;
        }
    }


	/// <summary>
	/// SEVolume keeps the level that unmuting restores; BGMVolume is what bgmVolume returns when
	/// BGM is not muted.
	/// </summary>
	private float BGMVolume = 1f;
	private float SEVolume = 1f;

	/// <summary>
	/// Setting this only stores the flag: playing tracks keep their volume until a fade reads
	/// bgmVolume or PlayBgm mutes them.
	/// </summary>
	public bool isMuteBGM
	{
		set
		{
			IsMuteBGM = value;
		}
		get
		{
			return IsMuteBGM;
		}
	}

	/// <summary>
	/// Setting this also applies the volume at once to both the one-shot source and the looping
	/// source, so it needs Initialize to have created them; unmuting restores SEVolume.
	/// </summary>
	public bool isMuteSE
	{
		set
		{
			IsMuteSE = value;
			if(IsMuteSE) {
				audioSource.volume = 0f;
				m_SeSingleLoop.volume = 0f;
			}else {
				audioSource.volume = SEVolume;
				m_SeSingleLoop.volume = SEVolume;
			}
		}
		get
		{
			return IsMuteSE;
		}
	}


	public float bgmVolume
	{
		set
		{
			BGMVolume = value;
		}
		get
		{
			if (IsMuteBGM)
			{
				return 0f;
			}
			return BGMVolume;
		}
	}

	public AudioSource audioSource{
		set;
		get;
	}
	public GameObject PlayObject{
		set;
		get;
	}

	//再生先の座標を設定。立体音楽のために必要
	public void SetPlayObjectPositon(Vector3 pos){
		PlayObject.transform.position = new Vector3 (pos.x, pos.y, pos.z);
	}


	/// <summary>
	/// Queue of SEs reserved to play after a delay, counted down by ExecUpdate on each AudioManager
	/// Update.
	/// </summary>
	public class SEStockList{
		public List<SeStock> m_SeStockList;
		public SEStockList(){
		}

		public void Initialze(){
			m_SeStockList = new List<SeStock>();
		}

		public void ExecUpdate(){
			// ReserveTime drops by 62.5 per second of deltaTime, so a reservation of 125 plays
			// after 2 seconds.
			float deltaTime = Time.deltaTime * 62.5f;
			for (int i = 0; i < m_SeStockList.Count; i++) {
				// A due entry goes through playSe2, so it is still subject to mute and the slot
				// cap, and it is removed even when that play returns false. The i-- keeps the
				// entry that slides into index i from being skipped.
				if (m_SeStockList [i].SubTime (deltaTime)) {
					AudioManager.instance.playSe2 (m_SeStockList [i].SeName, m_SeStockList[i].Volume);
					m_SeStockList.RemoveAt (i);
					i--;
				}
			}
		}

		/// <summary>
		/// Adds a reservation with no limit and no regard to others of the same name.
		/// </summary>
		public void SetInfo(string name,float setReserveTime,float vol)
		{
			SeStock setSeStock = new SeStock ();
			setSeStock.SetInfo (name, setReserveTime,vol);
			m_SeStockList.Add (setSeStock);
		}

		/// <summary>
		/// Queues the new play after the latest pending one with the same name hash: with pending
		/// entries at 10 and 30 and a request of 20, the new entry waits 50. When none are pending,
		/// maxTime stays 0 and the delay is setReserveTime itself. Names are compared by hash code,
		/// so names with equal hashes share both the count and the queue.
		/// </summary>
		public void SetInfoDlay(string name,float setReserveTime,float vol)
		{
			int cur_Hash = name.GetHashCode ();
			float maxTime = 0f;

			int count = 0;
			for (int i = 0; i < m_SeStockList.Count; i++) {
				if (m_SeStockList [i].SeHashName == cur_Hash) {
					count++;
					float _time = m_SeStockList [i].ReserveTime;
					if( _time> maxTime ) {
						maxTime = _time;
					}
				} 
			}
			//５個以上再生したら、それ以上はかぶらないようにしておく
			if (count < 5) {
				SeStock setSeStock = new SeStock ();
				setSeStock.SetInfo (name, setReserveTime + maxTime,vol);
				m_SeStockList.Add (setSeStock);
			}
		}

		public void Destroy(){
			m_SeStockList.Clear();
		}
	}

	/// <summary>
	/// One reservation. SubTime reports true once ReserveTime reaches 0 or below, so a reservation
	/// of 0 plays on the next ExecUpdate.
	/// </summary>
	public class SeStock{
		public float ReserveTime;
		public string SeName;
		public int SeHashName;
		public float Volume;

		public SeStock(){
		}

		public void SetInfo(string name,float setReserveTime, float vol){
			SeName = name;
			ReserveTime = setReserveTime;
			SeHashName = name.GetHashCode ();
			Volume = vol;
		}

		public bool SubTime(float sub){
			ReserveTime -= sub;
			if (ReserveTime <= 0) {
				return true;
			}
			return false;
		}
	}

	public SEStockList m_SeStockList;
	private AudioSource m_SeSingleLoop;
	private GameObject m_SeSingleLoopObject;

	// If you play single se with loop, below function should be used.
	public void SingleSeLoopInitialize(){
		SingleSeLoopFinalize ();
		m_SeSingleLoopObject = new GameObject ("AudioSeSingleLoop");
		m_SeSingleLoop = m_SeSingleLoopObject.AddComponent<AudioSource>();
		m_SeSingleLoop.loop = true;
	}

	public void SingleSeLoopFinalize()
	{
		UnityEngine.Object.Destroy (m_SeSingleLoop);
		UnityEngine.Object.Destroy (m_SeSingleLoopObject);
	}

	/// <summary>
	/// Replaces the looping clip: the old one is stopped and cleared first, and a path that does
	/// not load leaves the source with no clip and nothing playing. While SE is muted it returns
	/// before touching the current clip.
	/// </summary>
	public void PlaySeSingle(string path) {
		if (isMuteSE) {
			return;
		}
		if (m_SeSingleLoop.clip != null) {
			m_SeSingleLoop.Stop ();
			m_SeSingleLoop.clip = null;
		}
		m_SeSingleLoop.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
		if (m_SeSingleLoop.clip == null) {
			Debug.Log ("パスの指定先が間違っているか、参照先の元データがAudioSourceとして認識できないです");
			return;
		}
		m_SeSingleLoop.Play ();
    }

	public void SingleSePause ()
	{
		if (m_SeSingleLoop.isPlaying) {
			m_SeSingleLoop.Pause ();
		}
	}
		
	public void SingleSeStop ()
	{
		if (m_SeSingleLoop.isPlaying) {
			m_SeSingleLoop.Stop ();
		}
	}

	/// <summary>
	/// Starts the current looping clip again without a mute check; while muted it plays at the
	/// volume 0 set by isMuteSE.
	/// </summary>
	public void PlaySeSingle () {
		if (m_SeSingleLoop != null) {
			m_SeSingleLoop.Play ();
		}
    }

	public void SingleSeLoopSetPitch(float setPitch)
	{
		m_SeSingleLoop.pitch = setPitch;
	}

	public float GetNowSingleSePitch()
	{
		return m_SeSingleLoop.pitch;
	}

	/// <summary>
	/// Preloads the BGM player for a registered name so that a later PlayBgm with it skips loading;
	/// unknown names are ignored.
	/// </summary>
	public void PriorityLoad(string bgmName)
	{
		if (m_Audios.ContainsKey (bgmName)) {
			m_StockBGM.StockBGMs (m_Audios [bgmName].ResourceName);
		}
	}
}
