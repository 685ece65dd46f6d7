/*
 * A hole in the fog that grows from a small minimum to a maximum after ClearFog is called. It uses
 * either a circle collider with a scaled sprite (Radius) or a box collider (Size). The setters
 * check the collider's exact type, so each one affects only its matching shape. Update grows the
 * hole at speed per second until it reaches its maximum.
 */
using UnityEngine;

public class FogHole : MonoBehaviour {
	private static readonly Vector2 minSize = new Vector2(60, 60);
	private const float minRad = 30;
	public float radius;
	public Vector2 size;
	public bool enable;
	public float speed = 100;
	public float spriteSize;
	public Vector2 spriteRectSize;
	public d2DBaseCollider coll;
	public tk2dSprite sprite;

	bool isClearing;

	/// <summary>
	/// Switches the collider and sprite renderer together with the flag.
	/// </summary>
	public bool Enable { set {
		enable = value;
		coll.enabled = value;
		sprite.renderer.enabled = value;
	}}
	
	public float Radius { set {
		if (coll.GetType() == typeof(d2DCircleCollider)) {
			radius = value;
			d2DCircleCollider circCol = (d2DCircleCollider)coll;
			circCol.radius = radius;
			// Scales the sprite so its width equals the diameter. For example, radius 30 with
			// spriteSize 64 gives scale 0.9375.
			float newScale = radius*2/spriteSize;
			sprite.scale = new Vector3(newScale, newScale, 1);
		}
	}}

	public Vector2 Size { set {
		if (coll.GetType() == typeof(d2DCollider)) {
			size = value;
			d2DCollider d2Col = (d2DCollider)coll;
			d2Col.size = size;
			sprite.scale = new Vector3(size.x/spriteRectSize.x, size.y/spriteRectSize.y, 1);
		}
	}}

	public Vector2 maxSize = new Vector2(300, 300);

	public float maxRad = 200;
	
	/// <summary>
	/// Does nothing once the hole is enabled, so repeated calls do not restart the growth. Both
	/// setters are called, but only the one matching the collider type takes effect.
	/// </summary>
	public void ClearFog() {
		if (!enable) {
			Enable = true;
			isClearing = true;
			Radius = minRad;
			Size = minSize;
		}
	}

	// Use this for initialization
	void Start () {
		// Replaces any sprite assigned in the inspector with this object's own tk2dSprite.
		sprite = GetComponent<tk2dSprite>();
		isClearing = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (isClearing) {
			if (coll.GetType() == typeof(d2DCircleCollider)) {
				radius += speed * dMain.dt;
				if (radius >= maxRad) {
					radius = maxRad;
					isClearing = false;
				}
				Radius = radius;
			} else if (coll.GetType() == typeof(d2DCollider)) {
				
				// The longer axis grows faster by the aspect ratio. For maxSize 300x150, x grows
				// at 2*speed and y at speed.
				float xToMax = 1, yToMax = 1;
				if (maxSize.x > maxSize.y) {
					xToMax = maxSize.x / maxSize.y;
				} else {
					yToMax = maxSize.y / maxSize.x;
				}

				// Each axis is clamped at its maximum, and clearing ends only when both have
				// reached it.
				float volX = size.x, volY = size.y;
				if (volX < maxSize.x) {
					volX += speed * xToMax * dMain.dt;
					if (volX > maxSize.x) volX = maxSize.x;
				}
				if (volY < maxSize.y) {
					volY += speed * yToMax * dMain.dt;
					if (volY > maxSize.y) volY = maxSize.y;
				}

				size = new Vector2(volX, volY);

				if (size.x >= maxSize.x && size.y >= maxSize.y) {
					isClearing = false;
				}
				Size = size;
			}
		}
	}
}
