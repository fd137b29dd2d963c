// Stand-in for the community SpriteManager and Sprite scripts that LinkedSpriteManager extends:
// the fields LinkedSpriteManager reads, sprites that place their corners into the shared mesh and
// step their animation.
using System.Collections;
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
	public ArrayList activeBlocks = new ArrayList();
	public ArrayList activeBillboards = new ArrayList();
	public ArrayList playingAnimations = new ArrayList();
	public Mesh mesh = new Mesh();
	public Vector3[] vertices = new Vector3[0];
	public Vector2[] UVs = new Vector2[0];
	public Color[] colors = new Color[0];
	public int[] triIndices = new int[0];
	public bool vertCountChanged, uvsChanged, colorsChanged, updateBounds, autoUpdateBounds;
	protected float animTimeElapsed;
	protected int i;
	protected Sprite tempSprite;
}

public class Sprite
{
	public SpriteManager m_manager;
	public Transform clientTransform;
	/// <summary>The four corners, relative to the client transform.</summary>
	public Vector3 v1, v2, v3, v4;
	/// <summary>Where the corners stand in the manager's vertices.</summary>
	public int mv1, mv2, mv3, mv4;
	/// <summary>Frames of the playing animation, and the time each one shows.</summary>
	public int frameCount;
	public float frameTime;
	public int currentFrame;
	float frameElapsed;

	public void Transform()
	{
		m_manager.vertices[mv1] = clientTransform.position + clientTransform.TransformDirection(v1);
		m_manager.vertices[mv2] = clientTransform.position + clientTransform.TransformDirection(v2);
		m_manager.vertices[mv3] = clientTransform.position + clientTransform.TransformDirection(v3);
		m_manager.vertices[mv4] = clientTransform.position + clientTransform.TransformDirection(v4);
	}

	/// <summary>Advances the animation by time seconds; false once its last frame has shown.</summary>
	public bool StepAnim(float time)
	{
		frameElapsed += time;
		while (frameElapsed >= frameTime && currentFrame < frameCount)
		{
			frameElapsed -= frameTime;
			currentFrame++;
		}
		return currentFrame < frameCount;
	}
}
