/*
 * Places itself at the given position plus offset, fills one icon and count per resource and keeps
 * that cost in shown. Hide clears shown and turns every part off, so HaveRes stays false until the
 * next ShowScroll.
 */
using UnityEngine;

//Свиток стоимости у кнопки нижней панели: значок и количество каждого ресурса.
//Нехватающий ресурс показан красным; HaveRes - хватает ли ресурсов на показанную стоимость.
public class Scroll : MonoBehaviour {

  public tk2dSprite bg;
  public tk2dSprite[] icons;
  public tk2dTextMesh[] counts;
  public Vector3 offset;

  private dRes[] shown;

  public bool HaveRes {
    get { return shown != null && GameRes.Instance.HaveResources(shown); }
  }

  public void ShowScroll(Vector3 pos, dRes[] res) {
    shown = res;
    transform.localPosition = pos + offset;
    bg.renderer.enabled = true;
    // Slots past res.Length are hidden: two resources on three slots hide slot 2. Resources beyond
    // icons.Length are not shown.
    for (int i = 0; i < icons.Length; i++) {
      bool use = i < res.Length;
      icons[i].renderer.enabled = use;
      counts[i].renderer.enabled = use;
      if (use) {
        icons[i].spriteId = GameConst.GetSmallProdSi(res[i].type);
        counts[i].text = res[i].count.ToString();
        counts[i].color = GameRes.Instance.HaveRes(res[i]) ? Color.white : Color.red;
      }
    }
  }

  public void Hide() {
    shown = null;
    bg.renderer.enabled = false;
    for (int i = 0; i < icons.Length; i++) {
      icons[i].renderer.enabled = false;
      counts[i].renderer.enabled = false;
    }
  }

  void Awake() {
    Hide();
  }
}
