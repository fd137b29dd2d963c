/*
 * Moves a dust particle across the screen in GUI pixels. update advances the position by direction
 * times speed per second and sets isDone once the particle has fully passed the edge it moves
 * toward. draw paints it as a square. initilize resets every field and clears isDone so a finished
 * instance can be reused.
 */
using UnityEngine;

public class TinyWindDust
{
	private Vector2 position;

	private Vector2 direction;

	private float speed;

	private int size;

	private float opacity;

	public bool isDone;

	private Texture2D dustTex;

	public TinyWindDust(Texture2D dustTex, Vector2 position, Vector2 direction, float speed, int size, float opacity)
	{
		this.position = position;
		this.speed = speed;
		this.size = size;
		this.opacity = opacity;
		this.direction = direction;
		this.dustTex = dustTex;
	}

	public void initilize(Texture2D dustTex, Vector2 position, Vector2 direction, float speed, int size, float opacity)
	{
		this.position = position;
		this.speed = speed;
		this.size = size;
		this.opacity = opacity;
		this.direction = direction;
		this.dustTex = dustTex;
		this.isDone = false;
	}

	public void update()
	{
		this.position += this.direction * this.speed * Time.deltaTime;
		// Only the horizontal direction decides the exit, so vertical drift never ends a particle.
		if (this.direction.x > 0f)
		{
			if (this.position.x > Screen.width + this.size)
			{
				this.isDone = true;
			}
		}
		else if (this.position.x < -this.size)
		{
			this.isDone = true;
		}
	}

	public void draw()
	{
		GUI.DrawTexture(new Rect((int)this.position.x, (int)this.position.y, this.size, this.size), this.dustTex);
	}
}
