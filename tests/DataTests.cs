/*
 * Checks that the English texts and the level list load through the game's data classes. Texts are
 * looked up by id, with a number or a name filled in, and the 56 levels are split into seasons by
 * level number.
 */
using UnityEngine;
using Xunit;

// The game's data as the game reads it: Lang and LevelList through Resources.Load.
public class DataTests
{
  [Fact]
  public void LangReadsTextsAndFillsThem()
  {
    Lang.LoadData(Lang.langs.eng);
    Assert.Equal("OK", Lang.GetText(19));
    Assert.Equal("Level 7", Lang.GetTextWithNum(26, 7));
    Assert.Equal("Hello, Ann!", Lang.GetTextWithText(21, "Ann"));
    Assert.Equal("Delete this player?", Lang.GetText(51));
    Assert.Contains("\n", Lang.GetText(50));
    // An id with no English text gives null rather than an empty string.
    Assert.Null(Lang.GetText(3));
  }

  [Fact]
  public void LevelListHoldsEveryLevelBySeason()
  {
    Assert.Equal(56, LevelList.Instance.items.Length);
    Assert.Equal(LevelInfo.seasonType.startLoc, LevelList.GetSeasonByLevel(6));
    Assert.Equal(LevelInfo.seasonType.underGround, LevelList.GetSeasonByLevel(7));
    Assert.Equal(LevelInfo.seasonType.techno, LevelList.GetSeasonByLevel(55));
    // The gold mark is a shorter time than the bronze one.
    Assert.True(LevelList.Instance.items[0].timeGold < LevelList.Instance.items[0].timeBronze);
  }
}
