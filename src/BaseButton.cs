/*
 * Turns a per-frame mouse test over a sprite into enter, leave and click-down callbacks, each
 * reported with the button's id and position. The mEnter/mLeave pair makes each enter or leave
 * fire once per transition rather than every frame. Clicks are reported only while the button is
 * enabled and not locked. An optional first child acts as an overlay whose renderer is on only
 * while the button is locked. Awake calls Assign first because the property setters use the
 * components it caches.
 */
using UnityEngine;

public class BaseButton : MonoBehaviour {

  public int id;

  public MiddleGI.ButtonMouseAction mouseActionCallBack;

  #region Internal 
  private Color enableCol = new Color(1, 1, 1, 1);
  private Color disableCol = new Color(0.5f, 0.5f, 0.5f, 0.5f);
  private Color lockedCol = new Color(0.3f, 0.3f, 0.3f, 0.8f);

  tk2dSprite sprite;
  Renderer rend;
  Transform transf;

  tk2dSprite spriteUp;
  Renderer rendUp;
  Transform transfUp;

  bool visible;
  public bool Visible {
    get { return visible; }
    // Only the main renderer is toggled; the overlay child keeps its own state.
    set { visible = value; rend.enabled = visible; }
  }
            
  bool enable;
  public bool Enable {
    get { return enable; }
    set { 
      // If enable changes while the pointer is over the button, setting mLeave makes the next
      // hovered Update report enter again.
      if (enable != value && mHover) mLeave = true;
      enable = value;
      if (enable) sprite.color = enableCol;
      else        sprite.color = disableCol;
    }
  }

  bool locked;
  public bool Locked {
    get { return locked; }
    set {
      locked = value;
      // The overlay exists only when Assign found a child; without one, LockedSpriteId has no
      // sprite to use.
      if (spriteUp != null) rendUp.enabled = locked;
      if (locked) sprite.color = lockedCol;
      else        sprite.color = enableCol;
    }
  }

  public Vector3 Position {
    get { return transf.position; }
    set { transf.position = value;
      if (transfUp != null)
        transfUp.position = value + new Vector3(0, 0, -0.5f);
    }
  }

  public int SpriteId {
    get { return sprite.spriteId; }
    set { sprite.spriteId = value; }
  }

  public int LockedSpriteId {
    get { return spriteUp.spriteId; }
    set { spriteUp.spriteId = value; }
  }

  bool mHover;
  public bool Hover {
    get { return mHover; }
  }

  bool mEnter;
  bool mLeave;

  public void Reset() {
    mHover = false;
    mEnter = false;
    // Setting mLeave to true means the next frame the pointer is over the button reports an enter.
    mLeave = true;
  }

  bool CheckMouseOn() {
    return dMain.TestMouseOn(sprite);
  }

  void MouseEnter() {

  }

  void MouseLeave() {

  }

  void MouseClick() {

  }

  void Assign() {
    transf = GetComponent<Transform>();
    rend = GetComponent<Renderer>();
    sprite = GetComponent<tk2dSprite>();
    // align position
    transf.position = new Vector3(Mathf.Round(transf.position.x), Mathf.Round(transf.position.y), transf.position.z);
    // check for the up part
    if (transf.childCount > 0) transfUp = transf.GetChild(0);
    else transfUp = null;
    if (transfUp != null) {
      rendUp = transfUp.GetComponent<Renderer>();
      spriteUp = transfUp.GetComponent<tk2dSprite>();
      // align position
      transfUp.position = new Vector3(Mathf.Round(transfUp.position.x), Mathf.Round(transfUp.position.y), transfUp.position.z);
    }
      
  }
  #endregion

  #region MonoBehaviour implementation
  void Awake () {
    Assign();
    Enable = true;
    Locked = false;
    Reset();
  }
  
  // Use this for initialization
  void Start () {
    
  }
  
  // Update is called once per frame
  void Update () {
    // A hidden button runs no tests, so Hover keeps whatever value it had when it was hidden.
    if (!visible) return;
    mHover = CheckMouseOn();
    if (mHover) {
      if (mLeave) {
        mEnter = true;
        mLeave = false;
        MouseEnter();
        if (mouseActionCallBack != null) mouseActionCallBack(id, MiddleGI.btnMouseAction_t.enter, Position);
      }
    } else {
      if (mEnter) {
        mLeave = true;
        mEnter = false;
        MouseLeave();
        if (mouseActionCallBack != null) mouseActionCallBack(id, MiddleGI.btnMouseAction_t.leave, Position);
      }
    }
    // The click callback fires on each frame that dMain.isMouseClickDown is true while hovered.
    if (mHover && dMain.isMouseClickDown && enable && !locked) {
      MouseClick();
      if (mouseActionCallBack != null) mouseActionCallBack(id, MiddleGI.btnMouseAction_t.clickDown, Position);
    }
  }
  #endregion

}
