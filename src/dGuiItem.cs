/*
 * The owner calls MyUpdate each frame. It hit-tests the mouse against the sprite's bounds and
 * calls the virtual hooks: enter or leave first, then, while hovered and enabled, hover, click
 * down and click up. Subclasses must call Init from Awake before the first MyUpdate so that sprite
 * and visible are set.
 */
using UnityEngine;

//Базовый элемент GUI: спрайт, видимость, доступность и реакция на мышь.
//Мышь берется из dMain.niMousePos: GUI работает и на паузе, но не во время движения камеры меню.
public class dGuiItem : MonoBehaviour {

  public tk2dSprite sprite;

  protected bool visible;
  protected bool enable = true;

  bool hover;
  bool pressed;

  public virtual bool Visible {
    get { return visible; }
    set { visible = value; sprite.renderer.enabled = visible; }
  }
  public virtual bool Enable {
    get { return enable; }
    set { enable = value; }
  }

  public void Reset() {
    hover = false;
    pressed = false;
  }

  public void Init() {
    if (sprite == null) sprite = GetComponent<tk2dSprite>();
    visible = sprite.renderer.enabled;
    Reset();
  }

  public void MyUpdate() {
    if (!visible) return;
    InnerUpdate();
    bool on = IsMouseOn();
    if (on && !hover) {
      hover = true;
      MyMouseEnter();
    } else if (!on && hover) {
      hover = false;
      // Dropping pressed on leave means no click comes from a release made after leaving, even if
      // the mouse comes back first.
      pressed = false;
      MyMouseLeave();
    }
    // A disabled item still tracks enter and leave but gets no hover or clicks.
    if (!hover || !enable) return;
    MyMouseHover();
    if (dMain.isMouseClickDown) {
      pressed = true;
      MyMouseClickDown();
    }
    if (dMain.isMouseClickUp && pressed) {
      pressed = false;
      MyMouseClickUp();
    }
  }

  bool IsMouseOn() {
    Bounds bnd = sprite.GetBounds();
    Vector3 pos = sprite.transform.position + bnd.center;
    return Mathf.Abs(dMain.niMousePos.x - pos.x) <= bnd.size.x/2 && Mathf.Abs(dMain.niMousePos.y - pos.y) <= bnd.size.y/2;
  }

  protected virtual void InnerUpdate() {}
  protected virtual void MyMouseEnter() {}
  protected virtual void MyMouseLeave() {}
  protected virtual void MyMouseHover() {}
  protected virtual void MyMouseClickDown() {}
  protected virtual void MyMouseClickUp() {}
}
