/*
 * The owner calls MyUpdate each frame. On a mouse down it hit-tests the first size rows and makes
 * the hit row Active, which moves the selection sprite onto that row; the selection shows only
 * while the list is visible.
 */
using UnityEngine;

//Список строк (игроки). Клик по заполненной строке делает ее активной.
public class dItemList : MonoBehaviour {

  public tk2dTextMesh[] items;
  public int size;
  public int maxSize;
  public tk2dSprite selection; //подсветка активной строки
  public Vector2 itemSize;     //размер строки для попадания мышью

  private int active;
  private bool visible;

  public int Active {
    get { return active; }
    set {
      active = value;
      if (active >= 0 && active < items.Length) {
        Vector3 pos = items[active].transform.position;
        selection.transform.position = new Vector3(pos.x, pos.y, selection.transform.position.z);
      }
      // An Active of -1, or an index at or past size, hides the highlight.
      selection.renderer.enabled = visible && active >= 0 && active < size;
    }
  }

  public bool Visible {
    set {
      visible = value;
      for (int i = 0; i < items.Length; i++) items[i].renderer.enabled = visible;
      Active = active;
    }
  }

  public void MyUpdate() {
    if (!visible || !dMain.isMouseClickDown) return;
    for (int i = 0; i < size; i++) {
      Vector3 pos = items[i].transform.position;
      if (Mathf.Abs(dMain.niMousePos.x - pos.x) <= itemSize.x/2 && Mathf.Abs(dMain.niMousePos.y - pos.y) <= itemSize.y/2) {
        Active = i;
        Effect.Instance.Play(Effect.sn.buttonClick);
      }
    }
  }

  void Awake() {
    // Any maxSize set in the inspector is replaced by the number of rows.
    maxSize = items.Length;
  }
}
