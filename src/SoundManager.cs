/*
 * Plays clips on this object's child AudioSources, taken in the order GetComponentsInChildren
 * returns them. The first is a looping background channel, the second a looping player-movement
 * channel, and the rest a round-robin pool for all other sounds. Mute state is restored in Start
 * and saved under the PlayerPrefs key "muted".
 */
using UnityEngine;
using LansaDex.Utility;

/**
 * Manages the audio for the game.
 * Singleton.
 */
public class SoundManager : MonoBehaviour 
{
	private AudioSource _bgSource;
	private AudioSource _playerMoveSource;
	private AudioSource[] _otherSources;
	/// <summary>
	/// Next pool slot to reuse; it wraps around.
	/// </summary>
	private int _otherIdx = 0;
	
	private bool _isMuted;
	
	// Use this for initialization
	private void Start () 
	{
		// Needs at least two sources for the fixed channels; Other sounds need a third.
		AudioSource[] sources = GetComponentsInChildren<AudioSource>();
		_bgSource = sources[0];
		_bgSource.loop = true;
		_playerMoveSource = sources[1];
		_playerMoveSource.loop = true;
		
		_otherSources = new AudioSource[sources.Length - 2];
		for(int ii = 2; ii < sources.Length; ii++)
		{
			_otherSources[ii - 2] = sources[ii];
		}		
		
		if(PlayerPrefs.HasKey("muted"))
		{
			// Goes through the property, so the restored state also stops sounds and is written
			// back.
			IsMuted = PlayerPrefs.GetInt("muted") == 1;
		}
	}
	
	/**
	 * Plays the given audio clip at the desired sound type.
	 */
	public void PlaySound(SoundType soundType, AudioClip clip)
	{
		// While muted, requests are dropped, not deferred.
		if(clip == null || IsMuted)
			return;
		
		switch(soundType)
		{
			case SoundType.Background:
			_bgSource.Stop();
			_bgSource.clip = clip;
			_bgSource.Play();
			break;
			case SoundType.PlayerMovement:
			_playerMoveSource.Stop();
			_playerMoveSource.clip = clip;
			_playerMoveSource.Play();
			break;
			case SoundType.Other:
			_otherSources[_otherIdx].Stop();
			_otherSources[_otherIdx].clip = clip;
			_otherSources[_otherIdx].Play();
			// With three pool sources, Other sounds use slots 0, 1, 2, 0, so the fourth cuts off
			// the first.
			_otherIdx = (_otherIdx + 1) % _otherSources.Length;
			break;
		}
	}
	
	/**
	 * Stop playing audio clips of the given sound type.
	 */
	public void StopSound(SoundType soundType)
	{
		switch(soundType)
		{
			case SoundType.Background:
			_bgSource.Stop();
			break;
			case SoundType.PlayerMovement:
			_playerMoveSource.Stop();
			break;
			case SoundType.Other:
			for(int ii = 0; ii < _otherSources.Length; ii++)
				_otherSources[ii].Stop();
			// Restarts the rotation at the first slot.
			_otherIdx = 0;
			break;
		}
	}

	/**
	 * Stops all audio clips.
	 */
	public void StopAllSounds()
	{
		StopSound(SoundType.Background);
		StopSound(SoundType.PlayerMovement);
		StopSound(SoundType.Other);
	}

	/**
	 * Mutes or unmutes all audio sources.
	 */
	public bool IsMuted
	{
		get
		{
			return _isMuted;
		}
		set
		{
			_isMuted = value;
			if(_isMuted)
			{
				StopAllSounds();
			}
			else
			{
				// Unmuting resumes only the background clip; movement and other sounds stay
				// stopped.
				if(_bgSource.clip != null)
					_bgSource.Play();					
			}
			PlayerPrefs.SetInt("muted", _isMuted ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
