/*
 * Animates a glowing sprite that grows steadily. It fades in while its size is shorter than
 * maxScale, then fades out and sets isDone at zero opacity. Its owner must call Update and draw
 * each frame. It also drives the main camera's TwirlEffect, passing radius and center as fractions
 * of the screen.
 */
using UnityEngine;

public class GlowingPointEffect
{
    private Texture2D glowingPoint;
    private Vector2 position;
    private Vector2 maxScale;
    private Vector2 size;
    private float speed;
    private float glowingSpeed;
    public bool isDone = false;
    private float opacity = 1;
    private TwirlEffect twirlEffect;


    public GlowingPointEffect(Texture2D glowingPoint, Vector2 position, Vector2 maxScale, Vector2 size, float speed, float glowingSpeed)
    {
        this.glowingPoint = glowingPoint;
        this.glowingSpeed = glowingSpeed;
        this.position = position;
        this.maxScale = maxScale;
        this.size = size;
        this.speed = speed;
        this.opacity = 1;

        // Requires a main camera that has a TwirlEffect, which is switched on here.
        twirlEffect = Camera.main.GetComponent<TwirlEffect>();
        twirlEffect.enabled = true; 
    }
    public void draw()
    {
        GUI.color = new Color(1, 1, 1, this.opacity);
        GUI.DrawTexture(new Rect((int)(position.x - size.x / 2), (int)(position.y - size.y / 2),(int) size.x, (int)size.y), glowingPoint);
    }
    public void Update()
    {
        // Example: a size of (10,10) with speed 20 and a half-second frame becomes (20,20).
        size += Vector2.one * speed * Time.deltaTime;
        // Compares squared lengths, so the fade-out begins once the size vector is as long as
        // maxScale.
        if (maxScale.sqrMagnitude > size.sqrMagnitude)
        {
            if (opacity < 1)
            {
                opacity += glowingSpeed * Time.deltaTime;
            }
            else
                opacity = 1;
        }
        else
        {
            if (opacity <= 0)
            {
                opacity = 0;
                isDone = true;
            }
            else
            {
                opacity -= glowingSpeed * Time.deltaTime;
            }
        }

        if (twirlEffect != null)
        {
            // The radius is multiplied by opacity, so the twirl shrinks as the point fades.
            twirlEffect.radius = new Vector2(this.size.x / Screen.width, this.size.y / Screen.height) * opacity;
            twirlEffect.center = new Vector2(position.x / Screen.width, position.y / Screen.height);
        }
    }
}
