using UnityEngine;
using Xunit;

// The GUI parts the menus rest on, driven through frames and the mouse.
public class GuiTests : GameTest
{
  [Fact]
  public void ButtonFiresOnlyWhenPressedAndReleasedOnIt()
  {
    ToMenu();
    dGuiSimpleButton ok = G.YNMess.okBtn;
    int clicks = 0;
    G.YNMess.Show(YNMessage.ynMessType.restartLevel, false);
    ok.OnMouseUp = () => clicks++;
    dMain.Instance.state = dMain.gameState.timeIsUp; // dMain updates the message

    Runner.Click("ynOk");
    Assert.Equal(1, clicks);

    Engine.MouseTo(ok.transform.position.x, ok.transform.position.y);
    Runner.Frames(1);
    Engine.MouseDown();
    Runner.Frames(1);
    Engine.MouseTo(0, 0);
    Engine.MouseUp();
    Runner.Frames(1);
    Assert.Equal(1, clicks);

    ok.Enable = false;
    Runner.Click("ynOk");
    ok.Enable = true;
    G.YNMess.Visible = false;
    Runner.Click("ynOk");
    Assert.Equal(1, clicks);
  }

  [Fact]
  public void YesAndNoReachTheirCallbacks()
  {
    ToMenu();
    string answer = null;
    G.YNMess.Show(YNMessage.ynMessType.toMap, false);
    G.YNMess.okBtn.OnMouseUp = () => answer = "yes";
    G.YNMess.cancelBtn.OnMouseUp = () => answer = "no";
    dMain.Instance.state = dMain.gameState.timeIsUp;
    Assert.True(Shows("Go back to the map?"));
    Runner.Click("ynCancel");
    Assert.Equal("no", answer);
    Runner.Click("ynOk");
    Assert.Equal("yes", answer);
    G.YNMess.HideWithCallBack();
    Assert.Equal("no", answer);
  }

  [Fact]
  public void FaderWorksOnRealTimeInPause()
  {
    ToMenu();
    bool shown = false;
    dMain.Instance.Pause = true;
    G.Fade.Show(() => shown = true);
    Runner.Wait(0.5f);
    Assert.True(shown);
    Assert.Equal(0, Time.deltaTime);
    G.Fade.Hide(null);
    Runner.Wait(0.5f);
    Assert.False(G.Fade.sprite.renderer.enabled);
  }
}
