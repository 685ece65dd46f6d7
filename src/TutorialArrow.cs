/*
 * Place a tutorial pointer from an ArrowInfo: position on the z=0 plane, rotation about z in
 * degrees and uniform scale. Then show the sprite and play its animation, or hide it and stop the
 * animation.
 */
using System;
using UnityEngine;

[Serializable]
public class ArrowInfo
{
	public Vector2 pos;
	public float angle;
	/// <summary>
	/// Applied to all three axes, so 1 keeps the authored size.
	/// </summary>
	public float scale = 1.0f;
}

public class TutorialArrow : MonoBehaviour
{
	public tk2dSprite	sprite;

	public void Show(ArrowInfo info)
	{
		Pos = info.pos;
		Angle = info.angle;
		Scale = info.scale;
		sprite.renderer.enabled = true;
		sprite.animation.Play();
	}
	
	public void Hide()
	{
		sprite.renderer.enabled = false;
		sprite.animation.Stop();
	}
	
	Vector2 Pos
	{
		set { transform.position = new Vector3(value.x, value.y, 0f); }
	}
	
	float Angle
	{
		set { transform.eulerAngles = new Vector3(0f, 0f, value); }
	}
	
	float Scale
	{
		set { transform.localScale = new Vector3(value, value, value); }
	}

	void Start()
	{
	}

	void Update()
	{
	
	}
}
