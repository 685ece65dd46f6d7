using UnityEngine;

//Затемнение всего экрана (заставка, переходы между меню и уровнями). Игнорирует паузу.
public class dFade : ShadeBase {

  public void MyUpdate() {
    UpdateAlpha(dMain.realDt);
  }
  void Awake() {
    Init();
    SetAlpha(1f);
    G.Fade = this;
  }
}
