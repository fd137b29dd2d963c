using UnityEngine;

public class EnemyAudio : MonoBehaviour {
	public AudioClip[] enemiesDieSounds;

	void Start () {

	}

	/// <summary>
	/// Range is one wider than the clip list, so with 3 clips there is a one-in-four chance of
	/// silence.
	/// </summary>
	void OnDestroy() {
		int randomOOS = Random.Range(0, enemiesDieSounds.Length+1);
		if (randomOOS<enemiesDieSounds.Length && enemiesDieSounds[randomOOS]!=null) {
			SoundManager.PlaySoundSimultaneously(enemiesDieSounds[randomOOS]);	
		}
	}

	void Update () {

	}
}
