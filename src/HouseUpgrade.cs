/*
 * Shows or hides a house sprite together with its animated flag and moves both as one; Init or
 * Assign must run first, because Visible uses the sprite they cache.
 */
using UnityEngine;
using CustomUtil;

public class HouseUpgrade : MonoBehaviour {
	
	public tk2dSpriteAnimator animFlag;
	
    private tk2dSprite sprite;
	public bool Visible {
		set {
			sprite.renderer.enabled = value;
			animFlag.renderer.enabled = value;
			
			if (value) {animFlag.Play();} else {animFlag.Stop();}
		}
	}
	
	public Vector3 Position {
		set {
			transform.position = value;
			animFlag.transform.position = value;
		}
	}
	
	public void Assign () {
		sprite = GetComponent<tk2dSprite>();
	}
		
	public void Init () {
		Assign();
	}
}
