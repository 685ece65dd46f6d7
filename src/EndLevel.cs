/*
 * The level completion screen. LevelComplete records the stars and time, shows the shade and
 * fireworks, and enters the fireworks state. After 2.5 s, Update shows the panel and fades it in
 * through changeAlpha, then in the gui state it completes the earned stars one every 0.5 s. Leave
 * stops the fireworks, hides everything and returns to waiting. Awake registers the screen with
 * dMain and keeps it alive across scene loads.
 */
using UnityEngine;

public class EndLevel : MonoBehaviour {

  private enum elStates { waitForLevelComplete = 0, fireworks, gui, }

  const float starsDelay = 0.5f;

  public MeshRenderer bg;
  public tk2dSprite bgSpr;
  public tk2dTextMesh textMesh;

  public tk2dTextMesh timeTitleTxt;
  public tk2dTextMesh timeTxt;

  public dGuiSimpleButton okBtn;
  public dGuiSimpleButton restartBtn;

  public ParticleSystem fireworks;

  private bool Visible {
    set {
      bg.enabled = value;
      textMesh.renderer.enabled = value;
      okBtn.Visible = value;
      restartBtn.Visible = value;

      timeTitleTxt.renderer.enabled = value;
      timeTxt.renderer.enabled = value;
    }
  }

  private EndLevel.elStates state;

  private int getStars;
  private float showGuiTimer;

  private CustomUtil.ChangeValueF changeAlpha;

  private float starTimer;
  private int iStar;

  public void Leave() {
    fireworks.Stop();
    Visible = false;
    G.Shade.Hide(null);
    state = elStates.waitForLevelComplete;
  }

  public void MyUpdate() {
    okBtn.MyUpdate();
    restartBtn.MyUpdate();
  }

  public void LevelComplete() {
    getStars = GameTimer.Instance.Stars;
    timeTitleTxt.text = Lang.GetText(27);
    timeTxt.text = GameTimer.GetMinSecStrByTime(GameTimer.Instance.playTime);
    changeAlpha.Value = 0.0f;
    state = elStates.fireworks;
    showGuiTimer = 0.0f;
    starTimer = 0.0f;
    // Lost stars are the lowest indices (see GameTimer.NoTime), so completion starts at 3 - stars.
    // For example, with 2 stars iStar starts at 1, so stars[1] and stars[2] are completed.
    iStar = 3 - getStars;
    G.Shade.Show(null);
    fireworks.Play();
    Effect.Instance.Play(Effect.sn.endLevel);
  }

  private void SetAlpha(float val) {
    bgSpr.color = new Color(bgSpr.color.r, bgSpr.color.g, bgSpr.color.b, val);
    textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, val);
    // Both time texts copy their RGB from textMesh, so they always share its colour and differ
    // only in alpha.
    timeTitleTxt.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, val);
    timeTxt.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, val);
    okBtn.Alpha = val;
    restartBtn.Alpha = val;
  }

  private void Awake () {
    dMain.Instance._EndLevel = this;
    changeAlpha = new CustomUtil.ChangeValueF(1.5f, SetAlpha);
    state = elStates.waitForLevelComplete;
    Visible = false;
    textMesh.text = Lang.GetText(25);
    DontDestroyOnLoad(this);
  }

  private void Update ()
  {
    if (state == elStates.waitForLevelComplete) { // nothing

    } else if (state == elStates.fireworks) {

      showGuiTimer += dMain.npDt;
      // The delay is measured with dMain.npDt, the same step the fade uses.
      if (showGuiTimer >= 2.5f) {
        Visible = true;
        changeAlpha.Change(1.0f);
        okBtn.Enter();
        restartBtn.Enter();
        state = elStates.gui;
      }
    } else if (state == elStates.gui) {
      // starTimer starts at 0, so the first star completes on the first gui frame.
      starTimer -= dMain.npDt;
      if (starTimer <= 0.0f && iStar < 3) {
        G.GI.stars[iStar].Complete();
        iStar++;
        starTimer = starsDelay;
      }
    }

      // Runs in every state, so the fade that LevelComplete set to 0 carries on once Change(1.0f)
      // is called.
      changeAlpha.UpdateVal(dMain.npDt);

  }
}
