/*
 * Temporarily enlarges and energises a particle emitter, then shrinks it back to the values it had
 * at Start. setSize raises the sizes and starts the audio. Update reduces both sizes by speed per
 * second until they reach the baseline.
 */
using UnityEngine;

public class LightingBallController : MonoBehaviour 
{
    public AudioSource audioSource;
    public ParticleEmitter particleEmitter;
    /// <summary>
    /// These initial values are overwritten in Start by the emitter's own settings.
    /// </summary>
    private float initilaMaxSize = 40;
    private float initilaMinSize = 20;
    private float initialMinEnergy = 0.3f;
    private float initialMaxEnergy = 0.4f;
    public float speed = 1.0f;
    public void setSize(float max, float min)
    {
        particleEmitter.minSize = min;
        particleEmitter.maxSize = max;
        if (audioSource != null && !audioSource.isPlaying) audioSource.Play();
    }
    public void setEnergy(float max, float min)
    {
        particleEmitter.minEnergy = min;
        particleEmitter.maxEnergy = max;
    }
    public void setColor(Color color)
    {
        particleEmitter.renderer.material.color = color;
    }
	// Use this for initialization
	void Start () 
    {
        initilaMaxSize = particleEmitter.maxSize;
        initilaMinSize = particleEmitter.minSize;
        initialMaxEnergy = particleEmitter.maxEnergy;
        initialMinEnergy = particleEmitter.minEnergy;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Example: with a baseline maxSize of 40, setSize(60, …) and speed 10, the size takes two
        // seconds to return.
        if (initilaMaxSize < particleEmitter.maxSize)
        {
            particleEmitter.maxSize -= speed * Time.deltaTime;
        }
        else
        {
            // Energy is restored only once maxSize is back at baseline, so raised energy lasts as
            // long as the size boost.
            particleEmitter.maxEnergy = initialMaxEnergy;
            particleEmitter.minEnergy = initialMinEnergy;
            particleEmitter.maxSize = initilaMaxSize;
        }
        if (initilaMinSize < particleEmitter.minSize)
        {
            particleEmitter.minSize -= speed * Time.deltaTime;
           
        }
        else
        {
            particleEmitter.minSize = initilaMinSize;
        }
	}
}
