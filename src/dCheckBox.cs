using System;
using UnityEngine;

//Флажок GUI. Клик переключает его и вызывает OnChangeCheck; установка Checked из кода ничего не вызывает.
public class dCheckBox : dGuiItem {

  public int checkedSpriteId;
  public int uncheckedSpriteId;
  public Action OnChangeCheck;

  private bool isChecked;

  public bool Checked {
    get { return isChecked; }
    set { isChecked = value; sprite.spriteId = isChecked ? checkedSpriteId : uncheckedSpriteId; }
  }

  protected override void MyMouseClickUp() {
    Effect.Instance.Play(Effect.sn.buttonClick);
    Checked = !isChecked;
    if (OnChangeCheck != null) OnChangeCheck();
  }

  void Awake() {
    Init();
  }
}
