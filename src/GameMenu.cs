/*
 * An in-level pause menu run as a state machine over gameProcess (inactive), gameMenu, options and
 * ynMess. Button callbacks hide the menu and hand control to the shared options screen G.Opt or
 * the confirmation dialog G.YNMess, and MyUpdate forwards the update only to whichever of these is
 * active. Confirming runs the restart, go-to-map or quit action; cancelling reopens the menu
 * through Enter.
 */
using UnityEngine;
using System;

public class GameMenu : MonoBehaviour {

  public MeshRenderer bg;

  public dGuiSimpleButton resumeBtn;
  public dGuiSimpleButton restartBtn;
  public dGuiSimpleButton optionsBtn;
  public dGuiSimpleButton mapBtn;
  public dGuiSimpleButton exitBtn;

  public Action OnRestartLevel;
  public Action OnGoToMap;

  private bool Visible {
    set { 
      bg.enabled = value; 
      
      resumeBtn.Visible = value;
      restartBtn.Visible = value;
      optionsBtn.Visible = value;
      mapBtn.Visible = value;
      exitBtn.Visible = value;
    }
  }

  enum gameMenuState { gameProcess = 0, gameMenu, options, ynMess, }
  private gameMenuState state;

  public void Enter() {
    G.Shade.Show(null);
    Visible = true;

    resumeBtn.Enter();
    restartBtn.Enter();
    optionsBtn.Enter();
    mapBtn.Enter();
    exitBtn.Enter();

    // The confirmation dialog is reached through G, so its button handlers are assigned again on
    // each Enter to route them here.
    G.YNMess.okBtn.OnMouseUp = OnYNMessageOkClick;
    G.YNMess.cancelBtn.OnMouseUp = OnYNMessageCancelClick;
    state = gameMenuState.gameMenu;
  }
  
  public void Leave() {
    G.Shade.Hide(null);
    Visible = false;
    state = gameMenuState.gameProcess;
  }

  void Awake() {
    dMain.Instance._GameMenu = this;
    Visible = false;

    restartBtn.OnMouseUp = OnRestartClick;
    optionsBtn.OnMouseUp = OnOptionsClick;
    mapBtn.OnMouseUp = OnMapClick;
    exitBtn.OnMouseUp = OnExitClick;

    state = gameMenuState.gameProcess;
    
    resumeBtn.Text = Lang.GetText(13);
    restartBtn.Text = Lang.GetText(14);
    optionsBtn.Text = Lang.GetText(2);
    mapBtn.Text = Lang.GetText(17);
    exitBtn.Text = Lang.GetText(4);

    DontDestroyOnLoad(this);
  }

  #region CalBacks
  private void OnOptionsOkClick() {
    state = gameMenuState.gameMenu;
    G.Opt.Leave();
    Visible = true;
  }

  private void OnYNMessageOkClick() {
    // OnRestartLevel and OnGoToMap are invoked without a null check, so they must be assigned
    // before the user can confirm.
    if (G.YNMess.curMess == YNMessage.ynMessType.restartLevel) OnRestartLevel();
    else if (G.YNMess.curMess == YNMessage.ynMessType.toMap) OnGoToMap();
    else if (G.YNMess.curMess == YNMessage.ynMessType.exitGameFromLevel) Application.Quit();
    // After a confirmation the menu does not reappear; the state returns to gameProcess and the
    // shade is hidden.
    state = gameMenuState.gameProcess;
    G.YNMess.Visible = false;
    G.Shade.Hide(null);
  }

  private void OnYNMessageCancelClick() {
    state = gameMenuState.gameMenu;
    G.YNMess.Visible = false; 
    // Enter shows the shade and buttons again and sets the state back to gameMenu.
    Enter();
  }

  private void OnRestartClick() {
    state = gameMenuState.ynMess;
    G.YNMess.Show(YNMessage.ynMessType.restartLevel, false);
    Visible = false;
  }

  private void OnOptionsClick() {
    state = gameMenuState.options;
    // The options close button is pointed here so that closing options restores this menu.
    G.Opt.closeBtn.OnMouseUp = OnOptionsOkClick;
    G.Opt.Enter();
    Visible = false;
  }

  private void OnMapClick() {
    state = gameMenuState.ynMess;
    G.YNMess.Show(YNMessage.ynMessType.toMap, false);
    Visible = false;
  }

  private void OnExitClick() {
    state = gameMenuState.ynMess;
    G.YNMess.Show(YNMessage.ynMessType.exitGameFromLevel, false);
    Visible = false;
  }
  #endregion

  public void MyUpdate() {
    // In gameProcess nothing is updated.
    if (state == gameMenuState.gameProcess) return;

    if (state == gameMenuState.gameMenu) {
      resumeBtn.MyUpdate();
      restartBtn.MyUpdate();
      optionsBtn.MyUpdate();
      mapBtn.MyUpdate();
      exitBtn.MyUpdate();
    } else if (state == gameMenuState.options) {
      G.Opt.MyUpdate();
    } else if (state == gameMenuState.ynMess) {
      G.YNMess.MyUpdate();
    }

  }
}
