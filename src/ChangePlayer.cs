/*
 * A profile selection panel. It fills an item list with saved profile names, shows per-slot add
 * and delete buttons, and applies the chosen profile's audio, cursor and fullscreen options. Both
 * the Visible setter and ReloadPlayerList recompute button visibility from the current profile
 * count. The owner must call MyUpdate each frame so the buttons and list can react.
 */
using UnityEngine;

public class ChangePlayer : MonoBehaviour {

  public MeshRenderer bg;
  public tk2dTextMesh title;

  public dGuiSimpleButton[] addBtns;
  public dGuiSimpleButton[] deleteBtns;

  public dGuiSimpleButton okBtn;
  public dGuiSimpleButton cancelBtn;

  public dItemList itemList;

  private bool visible;
  public bool Visible {
    set {
      visible = value;
      bg.enabled = visible;
      title.renderer.enabled = visible;  
      okBtn.Visible = visible;
      cancelBtn.Visible = visible;
      itemList.Visible = visible;
      SetBtnsVisible();
    }
  }

  public void MyUpdate() {
    okBtn.MyUpdate(); 
    cancelBtn.MyUpdate();
    itemList.MyUpdate();

    // deleteBtns is read with addBtns' index, so it must be at least as long as addBtns.
    for (int i=0; i<addBtns.Length; i++) {
      addBtns[i].MyUpdate();
      deleteBtns[i].MyUpdate();
    }
  }

  public void ReloadPlayerList() {
    Debug.Log("Reload player list");
    itemList.size = G.Profile.profile.items.Count;
    int i=0;
    for ( ; i<itemList.size; i++) itemList.items[i].text = G.Profile.profile.items[i].userName;
    // Slots past the profile count are blanked up to maxSize. For example, with 2 profiles and
    // maxSize 5, slots 2 to 4 get empty text.
    for ( ; i<itemList.maxSize; i++) itemList.items[i].text = string.Empty;
    itemList.Active = G.Profile.profile.curProfile;
    SetBtnsVisible();
  }

  public void ApplyPlayerSettings() {
    Music.Instance.Volume = G.curProfile.options.music;
    Effect.Instance.Volume = G.curProfile.options.effects;
    Music.Instance.Mute = G.curProfile.options.mute;
    Effect.Instance.Mute = G.curProfile.options.mute;
    G.Curs.CustomCursor = G.curProfile.options.cursor;
    dScreen.Instance.FullScreen = G.curProfile.options.fullscreen;
  }
  
  private void SetBtnsVisible() {
    for (int i=0; i<addBtns.Length; i++) {
      // A slot holds a profile when i is below the count. Empty slots show add; filled slots show
      // delete only when more than one profile exists, so the last profile cannot be deleted.
      bool enable = i < G.Profile.profile.items.Count;
      addBtns[i].Visible = visible && !enable;
      deleteBtns[i].Visible = visible && enable && G.Profile.profile.items.Count > 1;
    }
  }

  void Awake() {
    title.text = Lang.GetText(10);
    
    okBtn.Text = Lang.GetText(19);
    
    // The Visible setter reads G.Profile through SetBtnsVisible, so profiles must already be
    // loaded when Awake runs.
    Visible = false; 
  }
}
