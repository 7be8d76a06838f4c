/*
 * Plays one looping background clip with timed fades through a small state machine. BgmPlayer
 * forwards PlayBgm, PauseBgm, StopBgm and Update to its current State object, and each state swaps
 * in the next by assigning bgmPlayer.state: Wait goes to FadeIn or Playing, those go to Pause or
 * FadeOut, FadeOut ends in Wait, and Pause returns to the state it interrupted. The fade states
 * step on Time.deltaTime and read AudioManager.instance.bgmVolume. Alongside sit the logging
 * exception used by the audio code and the Newton solver that sets the SE slot volumes.
 */
using UnityEngine;
using System;

namespace GALMEZA
{
	public class BgmPlayer
	{

		public enum eState
		{
			eWait,
			eFadeIn,
			ePlaying,
			ePause,
			eFadeOut,
			eMax
		}

		private State state;

		public BgmPlayer ()
		{
		}

		/// <summary>
		/// Loads the clip, puts it on a new looping AudioSource and starts in Wait, so nothing
		/// plays until PlayBgm. Every public method checks source, so a player built with the empty
		/// constructor does nothing and reports volume 0.
		/// </summary>
		public BgmPlayer (string bgmFileName)
		{
			try {
				AudioClip clip = Resources.Load (bgmFileName) as AudioClip;
				DebugPG.Assert (clip != null);
				gameObject = new GameObject ("BgmPlayer");
				source = gameObject.AddComponent<AudioSource> ();
				source.clip = clip;
				source.loop = true;
				HadFadeOut = false;
				state = new Wait (this);
			} catch (ExceptionPG e) {
				e.DumpLogAndBreak (Environment.StackTrace);
			}
		}

		public void FinalizeBgm ()
		{
			if (source != null) {
				GameObject.Destroy (gameObject);
				GameObject.Destroy (source);
			}
		}

		public void PlayBgm ()
		{
			if (source != null) {
				state.PlayBgm ();
			}
		}

		/// <summary>
		/// Stores the fade-in time before delegating; the other overload reuses the last stored
		/// value, which starts at 0.
		/// </summary>
		public void PlayBgm (float fadeInTime)
		{
			if (source != null) {
				this.fadeInTime = fadeInTime;
				state.PlayBgm ();
			}
		}


		public void PauseBgm ()
		{
			if (source != null) {
				state.PauseBgm ();
			}
		}

		/// <summary>
		/// Stores the fade-out time that FadeOut's Update divides by; a time of 0 makes the fade
		/// finish on the next Update.
		/// </summary>
		public void StopBgm (float fadeOutTime)
		{
			if (source != null) {
				this.fadeOutTime = fadeOutTime;
				state.StopBgm ();
			}
		}

		public void Update ()
		{
			if (source != null) {
				state.Update ();
			}
		}

		public float Volume {
			set {
				if (source != null) {
					source.volume = value;
				}
			}
			get {
				if (source != null) {
					return source.volume;
				}
				return 0.0f;
			}
		}

		public GameObject gameObject{ set; get; }

		public AudioSource source{ set; get; }

		public float fadeInTime{ set; get; }

		public float fadeOutTime{ set; get; }

		public bool HadFadeOut { set; get; }

		private abstract class State
		{
			protected BgmPlayer bgmPlayer;

			public State (BgmPlayer bgm)
			{
				bgmPlayer = bgm;
			}

			public abstract void PlayBgm ();

			public abstract void PauseBgm ();

			public abstract void StopBgm ();

			public abstract void Update ();
		}

		private class Wait:State
		{

			public Wait (BgmPlayer bgm):base (bgm)
			{
			}

			/// <summary>
			/// A fade time of 0 or less skips straight to Playing, whose constructor starts the
			/// source.
			/// </summary>
			public override void PlayBgm ()
			{
				if (bgmPlayer.fadeInTime > 0.0f) {
					bgmPlayer.state = new FadeIn (bgmPlayer);
				} else {
					bgmPlayer.HadFadeOut = false;
					bgmPlayer.state = new Playing (bgmPlayer);
				}
			}

			public override void PauseBgm ()
			{
			}

			public override void StopBgm ()
			{
			}

			public override void Update ()
			{
			}
		}

		private class FadeIn:State
		{

			private float Count;

			/// <summary>
			/// Starts the source silent. Update then raises it linearly, reaching 0.25 after 0.5
			/// seconds of a 2-second fade with bgmVolume 1.
			/// </summary>
			public FadeIn (BgmPlayer bgm):base (bgm)
			{
				bgmPlayer.source.Play ();
				bgmPlayer.source.volume = 0.0f;
			}

			public override void PlayBgm ()
			{
			}

			public override void PauseBgm ()
			{
				bgmPlayer.state = new Pause (bgmPlayer, this);
			}

			public override void StopBgm ()
			{
				bgmPlayer.state = new FadeOut (bgmPlayer);
			}

			public override void Update ()
			{
				Count += Time.deltaTime;
				bgmPlayer.source.volume = AudioManager.instance.bgmVolume * Count / bgmPlayer.fadeInTime;
				// The last step sets exactly bgmVolume, since Count can overshoot fadeInTime.
				if (Count >= bgmPlayer.fadeInTime) {
					bgmPlayer.source.volume = AudioManager.instance.bgmVolume;
					bgmPlayer.state = new Playing (bgmPlayer);
				}
			}
		}


		private class Playing:State
		{
			public Playing (BgmPlayer bgm):base (bgm)
			{
				if (!bgm.source.isPlaying) {
					bgm.source.Play ();
				}
			}

			public override void PlayBgm ()
			{
			}

			public override void PauseBgm ()
			{
				bgmPlayer.state = new Pause (bgmPlayer, this);
			}

			public override void StopBgm ()
			{
				bgmPlayer.state = new FadeOut (bgmPlayer);
			}

			public override void Update ()
			{
			}
		}

		private class Pause:State
		{
			private State PrevState;
			/// <summary>
			/// Pauses the source and keeps the interrupted state object, so PlayBgm resumes a fade
			/// with its Count intact; StopBgm here stops the source at once and returns to Wait.
			/// </summary>
			public Pause (BgmPlayer bgm, State state):base (bgm)
			{
				PrevState = state;
				bgmPlayer.source.Pause ();
			}

			public override void PlayBgm ()
			{
				bgmPlayer.state = PrevState;
				bgmPlayer.source.Play ();
			}

			public override void PauseBgm ()
			{
			}

			public override void StopBgm ()
			{
				bgmPlayer.source.Stop ();
				bgmPlayer.state = new Wait (bgmPlayer);
			}

			public override void Update ()
			{
			}
		}

		private class FadeOut:State
		{
			private float InitVolume;
			private float Count;

			/// <summary>
			/// The fade starts from whatever volume the source had when the fade began.
			/// </summary>
			public FadeOut (BgmPlayer bgm):base (bgm)
			{
				InitVolume = bgmPlayer.source.volume;
			}

			public override void PlayBgm ()
			{
				bgmPlayer.state = new FadeIn (bgmPlayer);
			}

			public override void PauseBgm ()
			{
				bgmPlayer.state = new Pause (bgmPlayer, this);
			}

			public override void StopBgm ()
			{
			}

			public override void Update ()
			{
				Count += Time.deltaTime;
				// Linear drop: from 0.8 with a 2-second fade, volume is 0.4 after 1 second. At the
				// end the source is paused, not stopped, and the player waits in Wait.
				bgmPlayer.source.volume = InitVolume * (1.0f - (Count / bgmPlayer.fadeOutTime));
				if (Count >= bgmPlayer.fadeOutTime) {
					bgmPlayer.HadFadeOut = true;
					bgmPlayer.source.volume = 0.0f;
					bgmPlayer.source.Pause ();
					bgmPlayer.state = new Wait (bgmPlayer);
				}
			}
		}
	}

	public class DebugPG:MonoBehaviour
	{

		public DebugPG ()
		{	
		}

		public void Start ()
		{
		}

		public static void Log (params object[] msg)
		{

		}

		public void OnGUI ()
		{
		}

		public static void Assert (bool condition)
		{
		}

		public static void Assert (bool condition, object msg)
		{
		}

		public void SetText (string text)
		{
		}
	}

	public class ExceptionPG:Exception
	{
		public ExceptionPG ()
		{
		}

		public ExceptionPG (object msg)
		{
			Debug.Log (msg);
		}

		/// <summary>
		/// Logs the given text, then pauses the editor through Debug.Break.
		/// </summary>
		public void DumpLogAndBreak (string myMsg)
		{
			Debug.Log (myMsg);
			Debug.Break ();
		}
	}

	public class NewtonMethod {
		public delegate float Func(float x);

		/// <summary>
		/// Newton iteration x -= f(x) / f'(x), stopping once |f(x)| &lt; 0.00001 or after maxLoop
		/// steps. The last estimate is returned either way, whether or not it converged.
		/// </summary>
		public static float Run(Func func, Func derive, float initX, int maxLoop)
		{
			float ret = initX;
			for (int i = 0; i < maxLoop; ++i) {
				var val = func(ret);
				if (-0.00001f < val && val < 0.00001f) {
					break;
				}
				ret -= val / derive(ret);
			}

			return ret;
		}
	}
}
