using UnityEngine;

/*
 * A simple script to play a background music from an AudioClip. 
 * The music will automatically start playing when the game scene loads
 */
public class BackgroundMusic : MonoBehaviour {

    //Attach the background music  
    public AudioSource audioSource;

    void Start() {
    }

    void Update() {
        // The setting is checked every frame, so changing it starts or stops the music without
        // reloading the scene.
        if (Settings.enableBackgroundMusic){
        if (!audio.isPlaying){
        audioSource.volume = 1;
        audioSource.Play();
        }
        } else{
        if (audio.isPlaying){
        audioSource.volume = 0;
        audioSource.Stop();
        }
        }
    }
	
}
