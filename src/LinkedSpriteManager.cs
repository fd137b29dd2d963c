/*
 * Each frame in LateUpdate, rebuilds the shared vertex array from the sprites' current positions,
 * then pushes the vertices into one mesh along with whichever of the UVs, colors and triangles are
 * flagged as changed. Block sprites reposition themselves through Transform. Billboard sprites get
 * their four corners rebuilt here so they face the main camera. Playing animations advance by the
 * frame's delta time.
 */
using UnityEngine;

public class LinkedSpriteManager : SpriteManager
{
	private Transform t;

	private Vector3 pos;

	private Sprite s;

	private void Start()
	{
	}

	private void TransformSprites()
	{
		for (int i = 0; i < this.activeBlocks.Count; i++)
		{
			Sprite sprite = (Sprite)this.activeBlocks[i];
			sprite.Transform();
		}
		if (this.activeBillboards.Count > 0)
		{
			// The camera transform is read once per frame, and only when there are billboards to
			// orient.
			this.t = Camera.main.transform;
			for (int j = 0; j < this.activeBillboards.Count; j++)
			{
				this.s = (Sprite)this.activeBillboards[j];
				this.pos = this.s.clientTransform.position;
				// Each corner offset is rotated from camera space into world space so the quad
				// faces the camera; mv1 to mv4 are the slots this sprite owns in the vertices
				// array.
				this.vertices[this.s.mv1] = this.pos + this.t.TransformDirection(this.s.v1);
				this.vertices[this.s.mv2] = this.pos + this.t.TransformDirection(this.s.v2);
				this.vertices[this.s.mv3] = this.pos + this.t.TransformDirection(this.s.v3);
				this.vertices[this.s.mv4] = this.pos + this.t.TransformDirection(this.s.v4);
			}
		}
	}

	private void LateUpdate()
	{
		this.TransformSprites();
		this.mesh.vertices = this.vertices;
		if (this.playingAnimations.Count > 0)
		{
			this.animTimeElapsed = Time.deltaTime;
			for (this.i = 0; this.i < this.playingAnimations.Count; this.i++)
			{
				this.tempSprite = (Sprite)this.playingAnimations[this.i];
				if (!this.tempSprite.StepAnim(this.animTimeElapsed))
				{
					this.playingAnimations.Remove(this.tempSprite);
					// Remove shifts later entries down one slot, so stepping i back keeps the
					// sprite that moved into slot i from being skipped.
					this.i--;
				}
			}
			this.uvsChanged = true;
		}
		// A vertex count change reassigns UVs, colors and triangles together and clears every
		// flag, but skips the bounds recalculation done in the other branch.
		if (this.vertCountChanged)
		{
			this.mesh.uv = this.UVs;
			this.mesh.colors = this.colors;
			this.mesh.triangles = this.triIndices;
			this.vertCountChanged = false;
			this.uvsChanged = false;
			this.colorsChanged = false;
		}
		else
		{
			if (this.uvsChanged)
			{
				this.mesh.uv = this.UVs;
				this.uvsChanged = false;
			}
			if (this.colorsChanged)
			{
				this.colorsChanged = false;
				this.mesh.colors = this.colors;
			}
			if (this.updateBounds || this.autoUpdateBounds)
			{
				this.mesh.RecalculateBounds();
				this.updateBounds = false;
			}
		}
	}
}
