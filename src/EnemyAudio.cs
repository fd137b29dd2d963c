/*
 * Plays a random death sound when the enemy object is destroyed.
 */
using UnityEngine;

public class EnemyAudio : MonoBehaviour {
	public AudioClip[] enemiesDieSounds;

	void Start () {

	}

	void OnDestroy() {
		// The upper bound is exclusive, so index Length can come up and plays nothing; with three
		// clips, one roll in four is silent.
		int soundIndex = Random.Range(0, enemiesDieSounds.Length+1);
		if (soundIndex<enemiesDieSounds.Length && enemiesDieSounds[soundIndex]!=null) {
			SoundManager.PlaySoundSimultaneously(enemiesDieSounds[soundIndex]);	
		}
	}

	void Update () {

	}
}
