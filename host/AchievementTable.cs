// The achievement table that the boot scene's AchieveList holds as inspector data: 54 rows in the
// order AchieveList reads them. Texts: title 600 + row, description 700 + row (%d is the number).
using Types = Achieve.Types;

static class AchievementTable
{
  /// <summary>
  /// The table is read in parallel with numbers below: row i pairs types[i] with numbers[i], so
  /// both arrays must stay the same length and order. A type may appear twice with different
  /// targets, such as maxGold at 500 and 1000 or worker at 10 and 50.
  /// </summary>
  static readonly Types[] types = {
    Types.loc1, Types.loc2, Types.loc3, Types.loc4, Types.loc5, Types.loc6, Types.loc7, Types.allLoc,
    Types.locExpert1, Types.locExpert2, Types.locExpert3, Types.locExpert4, Types.locExpert5, Types.locExpert6,
    Types.locExpert7, Types.allLocExpert, Types.maxGold, Types.maxGold, Types.maxWood, Types.maxFood,
    Types.noHireWorker, Types.noSawmill, Types.noMarket, Types.repairBridge, Types.trees, Types.worker, Types.worker,
    Types.sawmill, Types.market, Types.wood, Types.food, Types.feedPlant, Types.feedRobot, Types.feedYeti,
    Types.feedMermaid, Types.houses, Types.buildings, Types.spendGold, Types.gold, Types.getAllAchieve,
    Types.complete_1_1, Types.buildTrain, Types.repairLift, Types.explodeBlockage, Types.buildTitan,
    Types.buildAirship, Types.extinguishFire, Types.completeAllMiss, Types.completeMissWith10Workers,
    Types.completeMissWith3Lab, Types.completeAnyMissMidnight, Types.completeMissWithAllBuildings,
    Types.emptyGoldMine, Types.findAirship };
  static readonly int[] numbers = {
    21, 15, 24, 30, 30, 21, 27, 168, 21, 15, 24, 30, 30, 21, 27, 168, 500, 1000, 300, 300,
    5, 5, 5, 10, 100, 10, 50, 10, 10, 1000, 1000, 5, 5, 5, 5, 50, 100, 5000, 5000, 100,
    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

  /// <summary>
  /// Each row gets a 1-based guiId and text ids offset by its index. Rows with a target of 1 are
  /// worth 20 points and all others 10. For example, row 16 (maxGold, 500) gives guiId 17, titleId
  /// 616, descriptionId 716 and 10 points, while row 40 (complete_1_1, 1) gives 20 points.
  /// </summary>
  public static Achievement[] Items()
  {
    var items = new Achievement[types.Length];
    for (int i = 0; i < items.Length; i++)
      items[i] = new Achievement {
        name = types[i].ToString(), guiId = i + 1, type = types[i], number = numbers[i],
        titleId = 600 + i, descriptionId = 700 + i, points = numbers[i] == 1 ? 20 : 10 };
    return items;
  }
}
