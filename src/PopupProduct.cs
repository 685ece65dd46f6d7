/*
 * Shows a floating resource popup: Show resets it to its start position and fades it in, and
 * Update lifts and scales it along the curve, starts the fade-out after timeToHide and hides it
 * once the fade reports done.
 */
using UnityEngine;

public class PopupProduct : MonoBehaviour {
	const float animSpeed = 1.5f;
	const float timeToHide = 0.7f;
	const float ySpeed = 50f;
	public tk2dSprite sprite;
	public tk2dTextMesh showText;
	public AnimationCurve curve;
	
	Transform transf;
	bool showed;
	CustomUtil.ChangeValueF changeAlpha;
	float timer;
	float animTimer;
	Vector3 startPos;

	/// <summary>
	/// Non-negative counts get a plus sign, e.g. 5 shows "+5" and -3 shows "-3"; Start must have
	/// run first, since it caches transf and startPos.
	/// </summary>
	public void Show(dRes.ResType type, int count){
		if(count>=0){
			showText.text = "+"+count.ToString();
		}else{
			showText.text = count.ToString();
		}
		sprite.spriteId = GameConst.GetSmallProdSi(type);
		Showed = true;
		timer = 0f;
		animTimer = 0f;
		transf.position = startPos;
		changeAlpha.Value = 0f;
		changeAlpha.Change(1f);
	}
	
	bool Showed{
		set{
			showed = value;
			showText.renderer.enabled = showed;		
			sprite.renderer.enabled = showed;		
		}
	}

	void Start () {
		transf = GetComponent<Transform>();
	    startPos=transf.position;
		showed = false;
		changeAlpha = new CustomUtil.ChangeValueF(2.9f, SetAlpha);
	}
	
	// Update is called once per frame
	void Update () {
		if(showed){
			changeAlpha.UpdateVal(dMain.dt);
			transf.Translate(0f, ySpeed*dMain.dt, 0f);
			animTimer += animSpeed*dMain.dt;
			float animVal = curve.Evaluate(animTimer);
			sprite.scale = new Vector3(animVal, animVal, 1f);
			showText.scale = new Vector3(animVal, animVal, 1f);
			// At 0.7 s the popup has risen about 35 units and animTimer has reached 1.05; after
			// that the else branch waits for the fade to report -1.
			if(timer<timeToHide){
				timer+=dMain.dt;
				if(timer>=timeToHide){
					changeAlpha.Change(0f);
				}
			}else
			if(changeAlpha.Complete==-1){
				Showed = false;
			}
		}
	}
	
	void SetAlpha(float a){
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
		showText.color = new Color(showText.color.r, showText.color.g, showText.color.b, a);
	}
}
