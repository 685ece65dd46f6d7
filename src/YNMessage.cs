/*
 * Show sets the message type, picks the question text and enters the buttons. The owner must call
 * MyUpdate each frame for the buttons to react. Awake registers the box as G.YNMess, sets both
 * labels from Lang and starts it hidden.
 */
using UnityEngine;

//Окно вопроса да/нет. Текст вопроса - по типу сообщения; при okOnly только кнопка OK.
public class YNMessage : MonoBehaviour {

  public enum ynMessType {
    changeExpertMode,
    deletePlayer,
    exitGameFromGame,
    exitGameFromLevel,
    restartLevel,
    skipTutor,
    survey,
    timeIsUp,
    toMap
  }
  /// <summary>
  /// The enum order fixes the text: restartLevel is 4, so its question is text 54.
  /// </summary>
  const int firstTxtId = 50; //текст вопроса = firstTxtId + тип

  public MeshRenderer bg;
  public tk2dTextMesh text;
  public dGuiSimpleButton okBtn;
  public dGuiSimpleButton cancelBtn;
  public ynMessType curMess;

  private bool visible;
  private bool okOnly;

  public bool Visible {
    get { return visible; }
    set {
      visible = value;
      bg.enabled = visible;
      text.renderer.enabled = visible;
      okBtn.Visible = visible;
      cancelBtn.Visible = visible && !okOnly;
    }
  }

  public void Show(ynMessType type, bool okOnly) {
    curMess = type;
    // This must be stored before Visible is set, because the setter reads it to decide whether the
    // cancel button shows.
    this.okOnly = okOnly;
    text.text = Lang.GetText(firstTxtId + (int)type);
    Visible = true;
    okBtn.Enter();
    if (!okOnly) cancelBtn.Enter();
  }

  public void MyUpdate() {
    if (!visible) return;
    okBtn.MyUpdate();
    cancelBtn.MyUpdate();
  }

  //Esc: как отказ (или OK, если кнопка одна)
  public void HideWithCallBack() {
    dGuiSimpleButton btn = okOnly ? okBtn : cancelBtn;
    if (btn.OnMouseUp != null) btn.OnMouseUp();
  }

  void Awake() {
    G.YNMess = this;
    okBtn.Text = Lang.GetText(19);
    cancelBtn.Text = Lang.GetText(20);
    Visible = false;
  }
}
