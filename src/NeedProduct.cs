/*
 * Shows a background and sprite icon that grow in through a curve-driven scale animation when
 * first shown, and hides both until shown again.
 */
using UnityEngine;

public class NeedProduct : MonoBehaviour
{
	public MeshRenderer bg;
	public tk2dSprite icon;

	public AnimationCurve scaleCurve;

	bool showed;

	CustomUtil.CurveAnim scaleAnim;

	public void Show(int sprId)
	{
		if (!showed) {
			bg.enabled = true;
			icon.spriteId = sprId;
			icon.renderer.enabled = true;

			scaleAnim.Play(3f, 0.5f);

			showed = true;
		}
		else if (sprId != icon.spriteId) {
			// Already visible, so only the sprite changes and the animation doesn't replay.
			icon.spriteId = sprId;
		}
	}

	public void Hide()
	{
		if (showed) {
			bg.enabled = false;
			icon.renderer.enabled = false;

			showed = false;
		}
	}

	void SetScale(float sc)
	{
		icon.scale = new Vector3(sc, sc, 1f);
	}

	void Start()
	{
		scaleAnim = new CustomUtil.CurveAnim(scaleCurve, SetScale);

		// Set true so Hide runs and disables both renderers.
		showed = true;
		Hide();
	}

	void Update()
	{
		scaleAnim.Update(dMain.dt);
	}
}
