/*
 * Awake hooks each slider and check box to a handler that writes the new value into the current
 * profile's options and applies it at once to the music, the effects, the cursor or the screen.
 * Enter copies the profile's values into the controls and shows them, and Leave hides them and
 * saves the profile. The controls only react through MyUpdate, which this class does not call
 * itself.
 */
using UnityEngine;

//Окно настроек игрока: громкость музыки и эффектов, без звука, свой курсор, полный экран.
//Изменения сразу применяются и пишутся в профиль, профиль сохраняется при закрытии окна.
public class Options : MonoBehaviour {

  public MeshRenderer bg;
  public tk2dTextMesh title;
  public dSlider music;
  public dSlider effects;
  public dCheckBox mute;
  public dCheckBox cursor;
  public dCheckBox fullscreen;
  public dGuiSimpleButton closeBtn;

  private bool visible;
  public bool Visible { get { return visible; } }

  public void Enter() {
    ProfileOptions opt = G.curProfile.options;
    music.Value = opt.music;
    effects.Value = opt.effects;
    mute.Checked = opt.mute;
    cursor.Checked = opt.cursor;
    fullscreen.Checked = opt.fullscreen;
    SetVisible(true);
    closeBtn.Enter();
  }

  public void Leave() {
    SetVisible(false);
    G.Profile.SaveData();
  }

  public void MyUpdate() {
    music.MyUpdate();
    effects.MyUpdate();
    mute.MyUpdate();
    cursor.MyUpdate();
    fullscreen.MyUpdate();
    closeBtn.MyUpdate();
  }

  public void HideWithCallBack() {
    // Runs the close button's handler directly, as a click on it would, and does nothing if none
    // is set.
    if (closeBtn.OnMouseUp != null) closeBtn.OnMouseUp();
  }

  void SetVisible(bool value) {
    visible = value;
    bg.enabled = value;
    title.renderer.enabled = value;
    music.Visible = value;
    effects.Visible = value;
    mute.Visible = value;
    cursor.Visible = value;
    fullscreen.Visible = value;
    closeBtn.Visible = value;
  }

  void OnMusicChange() {
    G.curProfile.options.music = music.Value;
    Music.Instance.Volume = music.Value;
  }
  void OnEffectsChange() {
    G.curProfile.options.effects = effects.Value;
    Effect.Instance.Volume = effects.Value;
  }
  void OnMuteChange() {
    G.curProfile.options.mute = mute.Checked;
    Music.Instance.Mute = mute.Checked;
    Effect.Instance.Mute = mute.Checked;
  }
  void OnCursorChange() {
    G.curProfile.options.cursor = cursor.Checked;
    G.Curs.CustomCursor = cursor.Checked;
  }
  void OnFullscreenChange() {
    G.curProfile.options.fullscreen = fullscreen.Checked;
    dScreen.Instance.FullScreen = fullscreen.Checked;
  }

  void Awake() {
    G.Opt = this;
    music.OnChangeValue = OnMusicChange;
    effects.OnChangeValue = OnEffectsChange;
    mute.OnChangeCheck = OnMuteChange;
    cursor.OnChangeCheck = OnCursorChange;
    fullscreen.OnChangeCheck = OnFullscreenChange;
    title.text = Lang.GetText(2);
    closeBtn.Text = Lang.GetText(19);
  }

  //Настройки текущего игрока применяются и при запуске игры
  void Start() {
    SetVisible(false);
    // Without a profile the volumes set in the Awake of Music and Effect stay.
    if (G.curProfile == null) return;
    // Enter fills the controls from the profile and shows them, so they are hidden again at once;
    // the handlers then push the loaded values to the audio and the cursor.
    Enter();
    SetVisible(false);
    OnMusicChange();
    OnEffectsChange();
    OnMuteChange();
    OnCursorChange();
  }
}
