/*
 * Checks the profile store directly through G.Profile: an empty first run, adding and saving a
 * player, name checks, and Init reading the saved player back.
 */
using UnityEngine;
using Xunit;

// dProfile: the profile file read at start and written on every change.
public class ProfileTests : GameTest
{
  [Fact]
  public void FirstRunHasNoPlayerAndAsksForAName()
  {
    ToMenu();
    Assert.True(G.Profile.noProfile);
    Assert.Empty(G.Profile.profile.items);
    Assert.Null(G.curProfile);
    Assert.Equal(dMain.gameState.mainMenu, dMain.Instance.state);
    Assert.True(Shows("Enter your name"));
  }

  [Fact]
  public void SavedPlayerIsReadBackAndNamesAreChecked()
  {
    ToMenu();
    G.Profile.SetCurProfile(G.Profile.AddProfile("Ann"));
    G.Profile.SaveData();
    // Empty or existing names are refused and a new one is accepted.
    Assert.False(G.Profile.CheckUserName(""));
    Assert.False(G.Profile.CheckUserName("Ann"));
    Assert.True(G.Profile.CheckUserName("Bob"));

    // Init reloads from the saved file and makes Ann current again.
    G.Profile.Init();
    Assert.False(G.Profile.noProfile);
    Assert.Equal("Ann", G.curProfile.userName);
  }
}
