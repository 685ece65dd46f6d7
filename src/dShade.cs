using UnityEngine;

//Аналогичен objMove, но игнорирует паузу. 
//Панель затемняющая уровень. Используется для всплывающих окодон (dialog, EndLevel etc.)
public class dShade : ShadeBase {

  public void MyUpdate() {
    UpdateAlpha(dMain.realDt);
  }
  void Awake() {
    Init();
    SetAlpha(0f);
    G.Shade = this;
    AlphaSpeed = 3f;
  }
  protected override void OnShow() {
  }
  protected override void OnHide() {
  }

}
