/*
 * Plays a story sequence. Each HistoryItem holds image items, and each image item has a sprite id
 * and a series of text ids. Run starts at the first text of the first image, and each click
 * advances to the next text, then the next image, and after the last one calls Complete. Complete
 * hides the view and invokes OnComplete. The skip button calls Complete directly. curHistory is -1
 * while idle, and lastHistory keeps the index of the last story run.
 */
using System;
using UnityEngine;

[Serializable]
public class HistoryItem {

  public string name;

  public HistoryImageItem[] items;

}

public class History : MonoBehaviour {

  public HistoryItem[] history;

  public tk2dSprite historyImg;
  public tk2dTextMesh historyTxt;
  public dGuiSimpleButton skip;

  public Action OnComplete;

  int curHistory;
  int curImg;
  int curTxt;

  int lastHistory;

  public void Run(int n) {
    curHistory = n;
    lastHistory = curHistory;
    curImg = 0;
    curTxt = 0;
    SetTextImg();
    Visible = true;
  }


  public bool Visible {
    set { 
      historyImg.renderer.enabled = value; 
      historyTxt.renderer.enabled = value; 
      skip.Visible = value;
    }
  }

  public void Initialize() {
    skip.Text = Lang.GetText(29);
    skip.OnMouseDown = Complete;
    if (dMain.Instance.curLang == Lang.langs.eng) skip.textMesh.scale = new Vector3(0.9f, 0.9f, 1 );
    // Initialize must run before MyUpdate, because curHistory otherwise defaults to 0 and would be
    // treated as a running story.
    curHistory = -1;
    Visible = false;
  }

  public void MyUpdate() {
    if (curHistory > -1) {
      skip.MyUpdate();
      // Any click while a story runs advances it.
      if (dMain.isMouseClickDown && curHistory > -1) ShowNext();
    }
  }

  public int CurHistory {
    get { return lastHistory; }
  }

  private void Complete() {
    curImg = 0;
    curHistory = -1;
    Visible = false;
    // OnComplete is invoked without a null check, so it must be set before Run or before skip is
    // used.
    OnComplete();
  }

  private void ShowNext() {
    curTxt++;
    // For example, an image with 3 text ids shows curTxt 0, 1 and 2; the next click wraps to 0 and
    // moves to the next image.
    if (curTxt >= history[curHistory].items[curImg].id.Length) {
	  curTxt = 0;
      curImg++;
      if (curImg >= history[curHistory].items.Length) {
        Complete();
        return;
      }
    } 

    SetTextImg();
  }

  private void SetTextImg() {
    historyImg.spriteId = history[curHistory].items[curImg].si;
    // The text is formatted with the current profile's user name.
    historyTxt.text = Lang.GetTextWithText(history[curHistory].items[curImg].id[curTxt], G.curProfile.userName);
  }

}
