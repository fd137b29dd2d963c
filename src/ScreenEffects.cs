/*
 * Shows a full-screen hero-damage overlay and a list of GlowingPointEffects. A static instance
 * reference lets other scripts trigger these, and nothing happens if no instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenEffects : MonoBehaviour
{
    public Texture2D heroDamagTex;
	// hero damge effect
	private float time = 0.0f;
    private bool applayHeroDamageEffect = false;
	// glowing points 
	private static ScreenEffects _screenEffect;
	public Texture2D glowingEffect;
	List<GlowingPointEffect> glowingPointEffects;
	/// <summary>
	/// The constructor stores the last-created instance, which the static methods then use.
	/// </summary>
	public ScreenEffects()
	{
		ScreenEffects._screenEffect = this;
		glowingPointEffects = new List<GlowingPointEffect>();
	}
	public static void showHeroDamageEffect()
	{
		if (_screenEffect != null)
		{
			_screenEffect.applayHeroDamageEffect = true;
			// OnGUI uses time/2 as alpha, so the overlay fades from fully opaque to clear over two
			// seconds.
			_screenEffect.time = 2f;
		}
	}
	public static void addGlowingPoint(Vector2 position, Vector2 maxScale, Vector2 scale, float speed, float glowingSpeed)
	{
		if (_screenEffect != null)
		{
			_screenEffect._addGlowingPoint(position, maxScale, scale, speed, glowingSpeed);
		}
	}
	private void  _addGlowingPoint(Vector2 position, Vector2 maxScale, Vector2 scale, float speed, float glowingSpeed)
	{
		glowingPointEffects.Add(new GlowingPointEffect(glowingEffect,position,maxScale,scale,speed,glowingSpeed));
	}
	void OnGUI()
    {
       
		if (applayHeroDamageEffect)
			{
				GUI.color = new Color(1, 1, 1, time / 2);
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), heroDamagTex);
			}
		
		for (int i = 0; i < glowingPointEffects.Count; i++)
		{
			glowingPointEffects[i].draw();
		}
    }

	// Use this for initialization
	void Start() 
	{
		// In observe mode the component is destroyed, so effects never show.
		if (GameVariables.isObserveGame)
			Destroy(this.gameObject);
    }
	
	// Update is called once per frame
	void Update()
	{
        if (applayHeroDamageEffect)
        {
            time -= Time.deltaTime;
            if (time <= 0.0f)
            {
                applayHeroDamageEffect = false;
            }
        }

		// Each GlowingPointEffect enables the twirl, so the last one finishing leaves it to be
		// switched off here.
		if (glowingPointEffects.Count == 0 &&  Camera.main != null)
		{
			TwirlEffect twirlEffect = Camera.main.GetComponent<TwirlEffect>();
			if(twirlEffect != null)
				twirlEffect.enabled = false ;
		}
		for(int i = 0; i < glowingPointEffects.Count; i++)
		{
			glowingPointEffects[i].Update();
			if(glowingPointEffects[i].isDone)
			{
				glowingPointEffects.RemoveAt(i);
				// At most one finished effect is removed per frame, and later entries skip that
				// frame's Update.
				break;
			}
		}
        
	}
}
