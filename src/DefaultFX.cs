/*
 * Plays a randomly chosen clip from _fxs on this object's AudioSource and avoids an immediate
 * repeat when there are several clips. The AudioSource is fetched lazily on first use.
 * PlayDelayedFX arms a one-shot timer that Update polls in real time.
 */
using UnityEngine;

public class DefaultFX : MonoBehaviour {

	public AudioClip[] _fxs;
	private AudioSource _audioSource;
	private int _lastPlayed;

	void Start() {}

	public void PlayFX(float volume) {
		if(_audioSource == null) _audioSource = GetComponent<AudioSource>();
		_audioSource.volume = volume;
		PlayFX();
	}

	public bool IsPlaying {
		get {
			if(_audioSource == null) _audioSource = GetComponent<AudioSource>();
			return _audioSource.isPlaying;
		}
	}

	private float? _delay;
	private float _time;

	public void PlayDelayedFX(float delay) {
		// A new call replaces any pending delay and restarts the timer, so only one delayed play
		// is kept.
		_delay = delay;
		_time = Time.realtimeSinceStartup;
	}

	void Update() {
		// realtimeSinceStartup ignores Time.timeScale, so the delay still runs out while the game
		// is paused.
		if(_delay != null && Time.realtimeSinceStartup - _time > _delay) {
			_delay = null;
			PlayFX();
		}
	}

	public void PlayFX() {
		var fxIndex = Random.Range(0, _fxs.Length);
		// With three clips and clip 2 played last, a draw of 2 becomes (2+1)%3 = 0; _fxs must hold
		// at least one clip.
		if(_fxs.Length != 1 && fxIndex == _lastPlayed) {
			fxIndex = (fxIndex + 1) % _fxs.Length;
		}
		if(_audioSource == null) _audioSource = GetComponent<AudioSource>();
		if(_audioSource.isPlaying) _audioSource.Stop();
		_audioSource.clip = _fxs[fxIndex];
		_audioSource.Play();
		_lastPlayed = fxIndex;
	}

	public void StopFX() {
		if(_audioSource != null) _audioSource.Stop();
	}
}
