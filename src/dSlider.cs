/*
 * A horizontal slider. The clipped background shows the value fraction and the knob sprite moves
 * across the collider. A press inside the collider starts a drag that follows the mouse until
 * release. There is no Update, so MyUpdate must be called every frame by its owner.
 */
using UnityEngine;
using System;

public class dSlider : MonoBehaviour {
	/// <summary>
	/// The knob's travel is inset by this amount on each side of the collider.
	/// </summary>
	private const float indent = 5;

	public tk2dSprite slider;
	public System.Action OnChangeValue;

	public bool Visible { set {
		visible = value;
		bg.renderer.enabled = visible;
		slider.renderer.enabled = visible;
	}}
	
	public float Alpha { set {
		bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, value);
		slider.color = new Color(slider.color.r, slider.color.g, slider.color.b, value);
	}}

	bool visible, pressed;
	
	float val;
	public float Value { get { return val; } set {
		if (value < 0) val = 0;
		else if (value > 1) val = 1;
		else val = value;

		// The knob height stays at 0.8 up to value 0.6, then grows linearly to 1.0 at value 1,
		// with no jump at 0.6.
		float scaleY = 0.8f;
		if (val > 0.6f) scaleY = 0.5f + val*0.5f;
		slider.scale = new Vector3(slider.scale.x, scaleY, slider.scale.z);
		
		bg.ClipRect = new Rect(0, 0, val, 1);
		
		// With a collider 110 wide the knob travels 100 units, so value 0.5 centres it on the
		// collider.
		float coordWidth = coll.size.x-indent*2;
		slider.transform.position = new Vector3(transf.position.x+coll.center.x-coordWidth/2 + coordWidth*val, slider.transform.position.y, slider.transform.position.z);
	}}
	
	tk2dClippedSprite bg;
	d2DCollider coll;
	Transform transf;
	
	/// <summary>
	/// The drag keeps going outside the collider until mouse up. A press and release in the same
	/// frame changes nothing.
	/// </summary>
	public void MyUpdate() {
		if (dMain.isMouseClickDown && coll.TestPoint(dMain.mousePos)) {
			pressed = true;
		}
		if (pressed && dMain.isMouseClickUp) {
			pressed = false;
		}
		
		if (pressed) SetValueByMousePos();
	}

	/// <summary>
	/// Maps the mouse x across the full collider width to 0..1, relying on Value to clamp it.
	/// OnChangeValue fires every frame while dragging, even if the value has not changed.
	/// </summary>
	void SetValueByMousePos() {
		float sizeX = coll.size.x/2;
		float lx = transf.position.x+coll.center.x - sizeX;
		float buf = dMain.mousePos.x-lx;
		Value = buf/coll.size.x;
		if (OnChangeValue != null) OnChangeValue();
	}

	void Awake () {
		bg = GetComponent<tk2dClippedSprite>();
		coll = GetComponent<d2DCollider>();
		transf = GetComponent<Transform>();

		Visible = false;
		pressed = false;
	}
}
