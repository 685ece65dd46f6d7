/*
 * Fades an icon sprite in and out, plays a scale pulse driven by an animation curve, and repeats
 * that pulse on a timer for some state icons. ShowIcon turns the renderer on and starts a fade up
 * from zero. HideIcon starts a fade down that turns the renderer off once alpha reaches zero, and
 * it can also shrink the icon as it fades. Update advances the fade, the pulse and the repeat
 * timer each frame using dMain.npDt. Awake caches the sprite and renderer, so it must run before
 * any other member is called.
 */
using System;
using UnityEngine;

public class ActionIcon : MonoBehaviour {

  public enum actionIcon_t : int { noWay = 0, noWorkers, axe, hand, pick, d, stateNoWay, stateBroken,
                                   stateFreeze, stateNoTotem }

  /// <summary>
  /// Indexed by the integer value of actionIcon_t, so its order must match the enum: ten entries
  /// for ten members.
  /// </summary>
  private readonly static int[] siIcon = new int[] { 40, 41, 38, 39, 42, 0, 21, 45, 46, 44 };

  private const float animSpeed = 2.0f;
  private const float alphaSpeed = 7.0f;
  private const float minAlpha = 0.0f;
  private const float maxAlpha = 1.0f;
  private const float period = 10.0f;
    
  public AnimationCurve curve;

  private tk2dSprite sprite;
  private MeshRenderer rend;

  private actionIcon_t curIcon;

  private bool changeScale;
  /// <summary>
  /// Fade direction: 1 fades in, -1 fades out, 0 leaves alpha unchanged.
  /// </summary>
  private int  upAlpha;
  private float alpha;

  private bool isPlaying;
  private float periodTimer;

  private float animTimer;
  private float playTime;

  private bool shown;

  public bool IsShown {
    get { return shown;}
  }

  public void ShowIcon() {
    shown = true;
    rend.enabled = true;
    upAlpha = 1;
    alpha = minAlpha;
    sprite.color = new Color(1, 1, 1, alpha);
    sprite.scale = new Vector3(1, 1, 1);
  }

  public void SetActionIcon(actionIcon_t icon) {
    sprite.spriteId = siIcon[(int)icon];
    curIcon = icon;
  }

  public void HideIcon(bool withAction) {
    shown = false;
    upAlpha = -1;
    changeScale = withAction;
  }

  public void PlayScaledAnim() {
    if (!isPlaying) {
      isPlaying = true;
      animTimer = 0;
    }
  }

  void Awake() {
    sprite = GetComponent<tk2dSprite>();
    sprite.SortingOrder = -2;
    rend = GetComponent<MeshRenderer>();
    rend.enabled = false;
    shown = false;
    upAlpha = 0;
    alpha = 0;
    isPlaying = false;
    // A random starting phase means icons that appear together do not all pulse on the same frame.
    periodTimer = UnityEngine.Random.Range(0, period);
    animTimer = 0;
    // The pulse ends at the time of the curve's last key. Because animTimer advances at animSpeed
    // 2, a curve ending at 1.0 plays in 0.5 s.
    playTime = curve[curve.length-1].time;
  }
  
  void Update () {
    float deltaT = dMain.npDt;

    if (upAlpha == 1) {
      alpha += alphaSpeed * deltaT;
      if (alpha >= maxAlpha) {
        alpha = maxAlpha;
        upAlpha = 0;
      }
      sprite.color = new Color(1, 1, 1, alpha);
    } else if (upAlpha == -1) {
      alpha -= alphaSpeed * deltaT;
      if (alpha <= minAlpha) {
        alpha = minAlpha;
        upAlpha = 0;
        rend.enabled = false;
      }
      if (changeScale) {
        // Maps alpha onto scale: alpha 1 gives scale 1.0 and alpha 0 gives 0.5, so the icon
        // shrinks to half size as it fades out.
        float scale = 0.5f + alpha / 2;
        sprite.scale = new Vector3(scale, scale, 1);
      }
      sprite.color = new Color(1, 1, 1, alpha);
    } 

    if (isPlaying) {
      animTimer += animSpeed * deltaT;
      if (animTimer >= playTime) { 
        animTimer = playTime;
        isPlaying = false;
      }
      float scale = curve.Evaluate(animTimer);
      sprite.scale = new Vector3(scale, scale, 1);
    }

    // The enum is compared by integer value. Members after d, except stateNoWay, are stateBroken,
    // stateFreeze and stateNoTotem, and these pulse again every 10 s.
    if (curIcon > actionIcon_t.d && curIcon != actionIcon_t.stateNoWay) {
      periodTimer += deltaT;
      if (periodTimer >= period) {
        periodTimer = 0.0f;
        PlayScaledAnim();
      }
    }

  }

}
