using UnityEngine;

//Выдвигает часть GUI по кривой (время реальное, без паузы). Play меняет направление.
//Up: 1 - часть на месте, -1 - убрана, 2 / -2 - выдвигается / убирается.
public class CurveMove : MonoBehaviour {

  public AnimationCurve curve; //0 - убрана, 1 - на месте
  public Vector3 hideOffset;   //смещение убранной части
  public bool shown;           //часть на месте с начала

  private Vector3 shownPos;
  private float time;
  private int dir = -1;

  public int Up {
    get {
      float length = curve.keys[curve.length-1].time;
      if (dir == 1 && time >= length) return 1;
      if (dir == -1 && time <= 0) return -1;
      return dir*2;
    }
  }

  public void Play() {
    dir = -dir;
  }

  void Awake() {
    shownPos = transform.localPosition;
    dir = shown ? 1 : -1;
    time = shown ? curve.keys[curve.length-1].time : 0;
    SetPos();
  }

  void Update() {
    float length = curve.keys[curve.length-1].time;
    if ((dir == 1 && time >= length) || (dir == -1 && time <= 0)) return;
    time = Mathf.Clamp(time + dir*dMain.realDt, 0, length);
    SetPos();
  }

  void SetPos() {
    transform.localPosition = shownPos + hideOffset*(1 - curve.Evaluate(time));
  }
}
