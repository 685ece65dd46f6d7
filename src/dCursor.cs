/*
 * While the custom cursor is on, each Update moves the sprite to dScreen's mouse position, keeping
 * its z, and picks its sprite by cursorState. Turning it on hides the system cursor.
 */
using UnityEngine;

//Свой курсор: спрайт следует за мышью, вид зависит от cursorState (dMain сбрасывает его каждый кадр).
public class dCursor : MonoBehaviour {

  public static int cursorState;

  public tk2dSprite sprite;
  public int[] stateSpriteIds;

  private bool customCursor;

  public bool CustomCursor {
    get { return customCursor; }
    set {
      customCursor = value;
      sprite.renderer.enabled = customCursor;
      Screen.showCursor = !customCursor;
    }
  }

  void Awake() {
    G.Curs = this;
    CustomCursor = dProfile.defCursor;
  }

  void Update() {
    if (!customCursor || dScreen.Instance == null) return;
    Vector2 pos = dScreen.Instance.MousePos;
    sprite.transform.position = new Vector3(pos.x, pos.y, sprite.transform.position.z);
    // An out-of-range state keeps the last sprite.
    if (cursorState >= 0 && cursorState < stateSpriteIds.Length) sprite.spriteId = stateSpriteIds[cursorState];
  }
}
