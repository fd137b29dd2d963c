using UnityEngine;

/// <summary>
/// Static calls reach the most recently constructed instance.
/// </summary>
public class SoundManager : MonoBehaviour {
	
	public AudioSource audioSource;
	static SoundManager _soundManager;
	
	public SoundManager ()
	{
		_soundManager = this;
	}
	
	public static void PlaySound()
	{
	    
	}
	
	/// <summary>
	/// Skipped when no instance exists or sound effects are disabled. PlayOneShot lets clips
	/// overlap.
	/// </summary>
	public static void PlaySoundSimultaneously(AudioClip audioClip)
	{
		if(_soundManager != null && Settings.enableSoundsEffects)
	    	_soundManager.audioSource.PlayOneShot(audioClip);
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
