/*
 * Base for screens: draw renders, update returns the chosen action string, destroy releases.
 */
using UnityEngine;

public abstract class Menu
{
	public AudioClip buttonAudioClip;
	public abstract void draw();
	
	public abstract string update();
	
	public abstract void destroy();
}
