/*
 * Plays the ending credits as a chain of fades: logo, eight profession/name pairs, a thanks line,
 * the end line, and finally the background. One ChangeValueF drives every fade, and SetAlpha
 * applies its value to whichever element the current state owns. When a fade in finishes, the text
 * is held for displayTimer and then fades out. When a fade out finishes, the scene waits stayTime
 * and then calls Change to move on. Separately, timerToEnd counts down to a single GoToMap call.
 */
using UnityEngine;

public class CutSceneEnd : MonoBehaviour {
	/// <summary>
	/// Credit texts are read in pairs from this id: pair n uses 1600+2n for the profession and
	/// 1601+2n for the name, so the eight pairs cover ids 1600 to 1615.
	/// </summary>
	private const int startTxtId = 1600;
	private const int maxTitre = 8;

	public enum states { logo, titre, thanks, theEnd, complete }
	states state;

	public Animation animWorker1, animWorker2, animWorker3, animWorker4;
	public float animTime1, animTime2, animTime3, animTime4;
	public TextMesh profession, name, thanks, theEnd;
	public tk2dSprite logo, bg;

	public float timerToEnd, alphaSpeed;
	public float logoDisplayTime, titreDisplayTime, theEndDisplayTime, stayTime;

	int curTitre;
	CustomUtil.ChangeValueF alpha;
	float displayTimer, hideTimer;
	bool hidedBg;

	// Use this for initialization
	void Start () {
		state = states.logo;

		// Language data must be loaded before the GetText calls below.
		Lang.LoadData(Lang.langs.rus);

		string animName = "walk";
		// Starting each worker's walk animation at its own time keeps the four workers out of
		// step.
		animWorker1[animName].time = animTime1;
		animWorker2[animName].time = animTime2;
		animWorker3[animName].time = animTime3;
		animWorker4[animName].time = animTime4;
		
		thanks.text = Lang.GetText(1616);
		theEnd.text = Lang.GetText(1617);

		alpha = new CustomUtil.ChangeValueF(alphaSpeed, SetAlpha);
		alpha.Value = 0;
		alpha.OnComplete = alpha_OnComplete;
		
		displayTimer = 0;
		hideTimer = 0;
		curTitre = 0;
		hidedBg = false;

		profession.renderer.enabled = false;
		name.renderer.enabled = false;
		thanks.renderer.enabled = false;
		theEnd.renderer.enabled = false;
		logo.renderer.enabled = true;

		// Starts the first fade in, on the logo, since state is logo.
		alpha.Change(1);
	}
	
	// Update is called once per frame
	void Update () {
		float dt = Time.deltaTime;
		alpha.UpdateVal(dt);
		
		timerToEnd -= dt;
		// The second condition holds only on the frame the countdown crosses zero, so GoToMap is
		// called once.
		if (timerToEnd < 0 && timerToEnd + dt >= 0) dMain.Instance.GoToMap();
		
		// In the complete state SetAlpha drives bg, so this fades the background out during the
		// last 3 seconds. hidedBg keeps the fade from being restarted on every frame.
		if (timerToEnd < 3 && state == states.complete && !hidedBg) {
			alpha.Change(0);
			hidedBg = true;
		}

		// Complete is treated as 1 after a fade in finishes and -1 after a fade out finishes.
		// Neither branch runs while a fade is in progress.
		if (alpha.Complete == 1) {
			displayTimer -= dt;
			if (displayTimer < 0) {
				alpha.Change(0);
			}
		} else if (alpha.Complete == -1) {
			hideTimer -= dt;
			// Once complete, a finished fade out no longer advances the sequence.
			if (hideTimer < 0 && state != states.complete) {
				Change();
			}
		}
	}

	/// <summary>
	/// Advances to the next element, then restarts the fade from 0 to 1 so the new element fades
	/// in. After the last credit pair, ShowNextTitre switches the state to thanks, and the same
	/// fade in then shows the thanks text.
	/// </summary>
	void Change () {
		if (state == states.logo) {
			state = states.titre;
			profession.renderer.enabled = true;
			name.renderer.enabled = true;
			logo.renderer.enabled = false;
			ShowNextTitre();
		} else if (state == states.titre) {
			ShowNextTitre();
		} else if (state == states.thanks) {
			state = states.theEnd;
			theEnd.renderer.enabled = true;
			thanks.renderer.enabled = false;
		}

		alpha.Value = 0;
		alpha.Change(1);
	}

	void ShowNextTitre () {
		if (curTitre < maxTitre) {
			profession.text = Lang.GetText(startTxtId + curTitre*2);
			name.text = Lang.GetText(startTxtId + curTitre*2 + 1);
			curTitre++;
		} else {
			state = states.thanks;
			thanks.renderer.enabled = true;
			profession.renderer.enabled = false;
			name.renderer.enabled = false;
		}
	}

	void alpha_OnComplete () {
		if (alpha.Complete == 1) {
			// The end line's fade in moves the state to complete. From then on, the next fade out
			// acts on bg, not on the text.
			if (state == states.theEnd) state = states.complete;

			if (state == states.logo) displayTimer = logoDisplayTime;
			else if (state == states.complete) {
				displayTimer = theEndDisplayTime;
			} else displayTimer = titreDisplayTime;
		} else if (alpha.Complete == -1) {
			hideTimer = stayTime;
		}
	}

	void SetAlpha(float a) { // call by alpha changer point
		if (state == states.logo) {
			logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, a);
		} else if (state == states.titre) {
			profession.color = new Color(profession.color.r, profession.color.g, profession.color.b, a);
			name.color = new Color(name.color.r, name.color.g, name.color.b, a);
		} else if (state == states.thanks) {
			thanks.color = new Color(thanks.color.r, thanks.color.g, thanks.color.b, a);
		} else if (state == states.theEnd) {
			theEnd.color = new Color(theEnd.color.r, theEnd.color.g, theEnd.color.b, a);
		} else if (state == states.complete) {
			bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, a);
		}
	}
}
