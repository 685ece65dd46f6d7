/*
 * Show sets the work icon and shows background, arc and icon together. Awake starts them hidden
 * with an empty arc.
 */
using UnityEngine;

//Круговой прогресс над зданием: значок работы и дуга, заполненная на долю progr (0..1).
public class arcProgress : MonoBehaviour {

  public tk2dSprite bg;
  public tk2dClippedSprite arc;
  public tk2dSprite icon;

  public void Show(int iconSpriteId) {
    icon.spriteId = iconSpriteId;
    SetVisible(true);
  }

  public void SetProgress(float progr) {
    // A progress of 0.25 gives a clip rect 0.25 wide and full height. Values outside 0..1 are
    // clamped.
    arc.ClipRect = new Rect(0, 0, Mathf.Clamp01(progr), 1);
  }

  public void Hide() {
    SetVisible(false);
  }

  void SetVisible(bool value) {
    bg.renderer.enabled = value;
    arc.renderer.enabled = value;
    icon.renderer.enabled = value;
  }

  void Awake() {
    SetProgress(0);
    SetVisible(false);
  }
}
