/*
 * Keeps a fixed-size pool of TinyWindDust particles that share one texture, direction and opacity,
 * each with its own size and speed. The constructor fills the pool with scattered particles.
 * update advances every particle and replaces any that reports isDone with a fresh one entering at
 * the left edge. draw sets the shared GUI tint and then draws them all.
 */
using UnityEngine;

public class DustyWind  {

    Texture2D dustyText;
    int number;
    Vector2 direction;
    float gravity;
    float opacity;
    float windSpeed;
    int size;
    /// <summary>
    /// Holds exactly number entries, and draw and update both loop up to number, so the two must
    /// stay equal.
    /// </summary>
    private TinyWindDust[] tiniesWindDust;

    public DustyWind(Texture2D dustyText, int number,int size,float windSpeed , Vector2 direction, float opacity, float gravity)
    {

        this.dustyText = dustyText;
        this.direction = direction;
        this.gravity = gravity;
        this.number = number;
        this.windSpeed = windSpeed;
        this.opacity = opacity;
        this.size = size;

        tiniesWindDust = new TinyWindDust[number];

        for (int i = 0; i < number; i++)
        {

            // Integer Random.Range excludes the upper bound, so with size 10 each particle gets a
            // size from 10 to 19.
            int intervalSize = Random.Range(size, size * 2);
            Vector2 startPosition = new Vector2(Random.Range(Screen.width +intervalSize, -intervalSize), Random.Range(-intervalSize, Screen.height + intervalSize));

            tiniesWindDust[i] = new TinyWindDust(dustyText, startPosition, direction, Random.Range(windSpeed, windSpeed * 2), intervalSize, opacity);

        }

    }

    public void draw()
    {
        GUI.color = new Color(1.0f, 1.0f, 1.0f, opacity);
        for (int i = 0; i < number; i++)
        {
            tiniesWindDust[i].draw();
        }
    }

    public void update()
    { 
        for (int i = 0; i < number; i++) { 

            tiniesWindDust[i].update();

            if (tiniesWindDust[i].isDone)
            {
                int intervalSize = Random.Range(size, size * 2);
                // Respawned particles start just off the left edge at x = -intervalSize, at any
                // height within that same margin above or below the screen.
                Vector2 startPosition = new Vector2(-intervalSize, Random.Range(-intervalSize, Screen.height + intervalSize));

                tiniesWindDust[i] = new TinyWindDust(dustyText, startPosition, direction, windSpeed, intervalSize, opacity);

                tiniesWindDust[i].initilize(dustyText, startPosition, direction, Random.Range(windSpeed, windSpeed * 2), intervalSize, opacity);
               

            }

        }

    }

}
