/*
 * Fade a tk2d sprite overlay in or out over frames. Init caches the renderer and transform and
 * must run before anything else. Show or Hide sets a direction and a callback. UpdateAlpha, called
 * each frame, advances the alpha, turns the renderer off at zero, and on arrival fires the
 * callback and then a virtual hook.
 */
using System;
using UnityEngine;

public class ShadeBase : MonoBehaviour
{
	const float defAlphaSpeed = 2.5f;
	const int texSize = 2;
	
	[HideInInspector]
	public int up; //1 - up, -1 - down, 0 - none
	
	public tk2dSprite sprite;
	public Action callBack;
	
	Transform transf;
	MeshRenderer rend;
	float alpha;
	float alphaSpeed;
	
	public float Z
	{
	    get { return transf.position.z; }
		set { transf.position = new Vector3(transf.position.x, transf.position.y, value); }
	}
	
	public float AlphaSpeed
	{
		set { alphaSpeed = value; }
	}

	public void Show(Action callBackDelegate)
	{
		up = 1;
		rend.enabled = true;
		callBack = callBackDelegate;
	}
	
	/// <summary>
	/// Does not enable the renderer; fading out a shade already at zero ends on the next update and
	/// fires the callback.
	/// </summary>
	public void Hide(Action callBackDelegate)
	{
		up = -1;
		callBack = callBackDelegate;
	}

	public void SetAlpha(float a)
	{
        // Hides the renderer at zero alpha so a fully transparent shade is not drawn.
        if(a <= 0f)
		{
			a = 0f;
			rend.enabled = false;
		}
		else
			rend.enabled = true;
		
		alpha = a;
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}
	
	public void Init()
	{
		up = 0;
		alpha = 0f;
		alphaSpeed = defAlphaSpeed;
	    rend = sprite.GetComponent<MeshRenderer>();
		rend.enabled = false;
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	    transf = sprite.GetComponent<Transform>();
	}

	public void UpdateAlpha(float dt)
	{
		float w = 683f;
		float h = 384f; 
	    // This fixed scale is reapplied on every update, whether fading or not.
	    sprite.scale = new Vector3(w, h, 1f);
	    if(up == 1)
		{
		    alpha += alphaSpeed * dt;
			if(alpha >= 1.0f)
			{
				alpha = 1.0f;
				up = 0;
				// The callback runs before OnShow, so it may start a Hide that takes effect on the
				// next update.
				if(callBack != null)
				    callBack();
				OnShow();
			}
			
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
		else if(up == -1)
		{
		    alpha -= alphaSpeed * dt;
			if(alpha <= 0.0f)
			{
				alpha = 0.0f;
				up = 0;
				rend.enabled = false;
				if(callBack != null)
				    callBack();
				OnHide();
			}
			
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
	}
	
	protected virtual void OnShow()
	{
	}
	
	protected virtual void OnHide()
	{
	}
}
