/*
 * Uses the same enter, leave and click-down scheme as BaseButton, but with an icon sprite drawn
 * over a background sprite on this object. The enable and lock colours are applied to the icon.
 * Hover is tested with a d2DCollider when one is present, and otherwise with the icon's sprite.
 * The lock overlay is a child named "UpSpr", and Position works in local space.
 */
using UnityEngine;

public class Button : MonoBehaviour {

  const float bgY = 84;

  public int id;
  #region Internal 
  private Color enableCol = new Color(1, 1, 1, 1);
  private Color disableCol = new Color(0.5f, 0.5f, 0.5f, 0.5f);
  private Color lockedCol = new Color(0.3f, 0.3f, 0.3f, 0.8f);

  public tk2dSprite icon;
  tk2dSprite bg;
  Renderer rend;
  Transform transf;

  tk2dSprite spriteUp;
  Renderer rendUp;
  Transform transfUp;

  d2DCollider coll;

  bool visible;
  public bool Visible {
    get { return visible; }
    // Toggles both the background and the icon renderer, but not the overlay.
    set { visible = value; rend.enabled = visible; icon.renderer.enabled = visible; }
  }
  
  bool enable;
  public bool Enable {
    get { return enable; }
    set { 
      if (enable != value && mHover) mLeave = true;
      enable = value;
      if (enable) icon.color = enableCol;
      else        icon.color = disableCol;
    }
  }
  
  bool locked;
  public bool Locked {
    get { return locked; }
    set {
      locked = value;
      if (spriteUp != null) rendUp.enabled = locked;
      if (locked) icon.color = lockedCol;
      else        icon.color = enable ? enableCol : disableCol;
    }
  }
  
  public Vector3 Position {
    get { return transf.localPosition; }
    // The z value passed in is discarded; local z is always set to 0.
    set { transf.localPosition = new Vector3(value.x, value.y, 0); }
  }
  
  /// <summary>
  /// This property is write-only: setting it changes the icon and also picks a matching background.
  /// </summary>
  public int SpriteId {
    set {
      icon.spriteId = value;
      // Icon ids 65, 74 and 68 select background sprite 2; any other id selects 1.
      bg.spriteId = value == 65 || 
        value == 74 || value == 68 ? 2 : 1;
    }
  }
  
  public int LockedSpriteId {
    get { return spriteUp.spriteId; }
    set { spriteUp.spriteId = value; }
  }
  
  bool mHover;
  public MiddleGI.ButtonMouseAction mouseActionCallBack;

  public bool Hover {
    get { return mHover; }
  }
  
  bool mEnter;
  bool mLeave;
  
  public void Reset() {
    mHover = false;
    mEnter = false;
    mLeave = true;
  }
  
  bool CheckMouseOn() {
    // A collider, when present, takes precedence over the sprite-based test.
    if (coll == null) return dMain.TestMouseOn(icon);
    else              return coll.TestPoint(dMain.mousePos);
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
    bg = GetComponent<tk2dSprite>();
    coll = GetComponent<d2DCollider>();
    
    // check for the up part
    if (transf.childCount > 0) transfUp = transf.Find("UpSpr");
    else transfUp = null;
    if (transfUp != null) {
      rendUp = transfUp.GetComponent<Renderer>();
      spriteUp = transfUp.GetComponent<tk2dSprite>();
    }
    
  }
  #endregion
  
  #region MonoBehaviour implementation
  /// <summary>
  /// The icon is assigned in the inspector. Assign must run before Enable and Locked because Locked
  /// uses rendUp.
  /// </summary>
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
    if (mHover && dMain.isMouseClickDown && enable && !locked) {
      MouseClick();
      if (mouseActionCallBack != null) mouseActionCallBack(id, MiddleGI.btnMouseAction_t.clickDown, Position);
    }
  }
  #endregion

}
