/*
 * A release after a press inside plays the click sound and calls OnMouseUp, then OnMouseUpInt with
 * id, so one handler can serve several buttons. Entering plays the activate sound, and a press
 * calls OnMouseDown.
 */
using System;
using UnityEngine;

//Кнопка GUI с надписью. OnMouseUp срабатывает, когда кнопку нажали и отпустили над ней.
public class dGuiSimpleButton : dGuiItem {

  public int id;
  public tk2dTextMesh textMesh;

  public Action OnMouseUp;
  public Action OnMouseDown;
  public Action<int> OnMouseUpInt;

  private float alpha = 1f;

  public string Text { set { textMesh.text = value; } }

  public float Alpha { set { alpha = value; SetColor(); } }

  public override bool Visible {
    set {
      base.Visible = value;
      if (textMesh != null) textMesh.renderer.enabled = value;
    }
  }
  public override bool Enable {
    set { base.Enable = value; SetColor(); }
  }

  //Показать кнопку в исходном состоянии
  public void Enter() {
    Visible = true;
    Reset();
  }

  /// <summary>
  /// A disabled button greys its sprite to half: disabled with alpha 0.8 gives (0.5, 0.5, 0.5,
  /// 0.8). The label keeps its colour and takes only the alpha.
  /// </summary>
  void SetColor() {
    float c = enable ? 1f : 0.5f;
    sprite.color = new Color(c, c, c, alpha);
    if (textMesh != null) textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha);
  }

  protected override void MyMouseEnter() {
    Effect.Instance.Play(Effect.sn.buttonActivate);
  }
  protected override void MyMouseClickDown() {
    if (OnMouseDown != null) OnMouseDown();
  }
  protected override void MyMouseClickUp() {
    Effect.Instance.Play(Effect.sn.buttonClick);
    if (OnMouseUp != null) OnMouseUp();
    if (OnMouseUpInt != null) OnMouseUpInt(id);
  }

  void Awake() {
    Init();
  }
}
