/*
 * A name entry dialog. On every MyUpdate, OK is enabled only when G.Profile.CheckUserName accepts
 * the typed text, and Cancel only when at least one profile exists.
 */
using UnityEngine;

public class EnterName : MonoBehaviour {

  public InputText inputText;

  public dGuiSimpleButton okBtn;
  public dGuiSimpleButton cancelBtn;

  public MeshRenderer bg;
  public tk2dTextMesh title;

  private bool visible;
  public bool Visible {
    get { return visible; }
    set { visible = value;
      inputText.Visible = visible;
      okBtn.Visible = visible;
      cancelBtn.Visible = visible;
      bg.enabled = visible;
      title.renderer.enabled = visible;
      CheckBtnState();
    }
  }

  public void MyUpdate() {
    inputText.MyUpdate(); 
    okBtn.MyUpdate(); 
    cancelBtn.MyUpdate();
    CheckBtnState();
  }

  private void CheckBtnState() {
    // Button states are recomputed only while the dialog is shown.
    if (visible) {
      cancelBtn.Enable = !G.Profile.noProfile;
      okBtn.Enable = G.Profile.CheckUserName(inputText.Text);
    }
  }

  void Awake() {
    Visible = false;
    title.text = Lang.GetText(18);

    okBtn.Text = Lang.GetText(19);

    // For English the cancel label is scaled down to 0.8.
    if (dMain.Instance.curLang == Lang.langs.eng) cancelBtn.textMesh.scale = new Vector3(0.8f, 0.8f, 1 );
    cancelBtn.Text = Lang.GetText(20);
  }
}
