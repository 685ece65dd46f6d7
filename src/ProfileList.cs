/*
 * Holds the per-player save data that dProfile writes to and reads from XML: a list of named
 * profiles, each with options, achievement totals and two separate progress records, one per
 * difficulty mode. ProfileItem keeps a current-progress reference that follows Mode.
 * ProfileProgress records per-level tries and best times and turns them into star counts against
 * the time limits in LevelList. ProfileAchieve merges in the per-level counters handed to it when
 * a level is left. Every type here is public and [Serializable] with a parameterless constructor,
 * as XmlSerializer requires.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class ProfileList {
  /// <summary>
  /// Index into items of the selected profile; dProfile.SetCurProfile resets it to 0 when it falls
  /// outside the list.
  /// </summary>
  public int curProfile;
  public List<ProfileItem> items;
}
[Serializable]
public class ProfileItem {
  public string userName;

  public ProfileOptions options;

  /// <summary>
  /// Private, so XmlSerializer does not store it; it only ever points at progrNormal or progrExpert
  /// and is re-pointed by SetCurProgressByMode, which dProfile calls after loading and the Mode
  /// setter calls on every change.
  /// </summary>
  ProfileProgress progress;
  public ProfileProgress progrNormal;
  public ProfileProgress progrExpert;

  public ProfileAchieve achieve;

  public enum ProgrMode {normal = 0, expert = 1}
  ProgrMode mode;
  
  public ProfileProgress CurProgress { get { return progress; } }
  /// <summary>
  /// Goes through the Mode setter rather than the field, so CurProgress switches to the other
  /// record as well.
  /// </summary>
  public void SwitchMode() {
    if (mode == ProgrMode.normal) {
      Mode = ProgrMode.expert;
    } else if (mode == ProgrMode.expert) {
      Mode = ProgrMode.normal;
    }
  }
  public ProgrMode Mode {
    get {
      return mode;
    }
    // The record is picked at assignment time, so progrNormal and progrExpert must already be set
    // when Mode is assigned or CurProgress stays on a null record.
    set {
      mode = value;
      SetCurProgressByMode();
      Debug.Log(mode);
    }
  }
  public void SetCurProgressByMode() {
    if (mode == ProgrMode.normal) {
      progress = progrNormal;
    }
    else if (mode == ProgrMode.expert) {
      progress = progrExpert;
    }
  }
}
[Serializable]
public class ProfileOptions {
  public float music;
  public float effects;
  public bool mute;
  public bool cursor;
  public bool fullscreen;
  public ProfileOptions() {
    music = dProfile.defMusicVolume;
    effects = dProfile.defEffectVolume;
    mute = false;
    cursor = dProfile.defCursor;
    fullscreen = dProfile.defFullScreen;
  }
}
[Serializable]
public class ProfileProgress {
  public ProfileItem.ProgrMode mode;
  public int allStars;
  public int[] seasonStars;
  public int lastLvl;
  public ProfileProgressItem[] items;
  
  /// <summary>
  /// Creates one item per level with level numbered from 1, while UpdateLvlInfo and CountStars
  /// index items from 0; e.g. items[0].level is 1.
  /// </summary>
  public ProfileProgress() {
    allStars = 0;
    seasonStars = new int[Map.maxSeason];
    items = new ProfileProgressItem[Map.maxLevel];
    for (int i = 0; i < Map.maxLevel; ++i) {
      items[i] = new ProfileProgressItem();
      items[i].level = i+1;
    }
  }

  /// <summary>
  /// lvl is the zero-based index into items, and a time of 0 is counted as 1. The first try always
  /// sets bestTime; later tries replace it only when strictly faster, and stars are recounted only
  /// when bestTime changed. Example: a first run of 45 gives bestTime 45, tryCnt 1 and a recount; a
  /// second run of 50 leaves bestTime 45, makes allTime 95 and tryCnt 2, and skips the recount.
  /// </summary>
  public void UpdateLvlInfo(int lvl, float time) {
    if (time == 0) time = 1;
    bool cntStars = false;
    if (items[lvl].tryCnt > 0) {
      if (time < items[lvl].bestTime) {
        items[lvl].bestTime = time;
        cntStars = true;
      }  
    } else {
      items[lvl].bestTime = time;
      cntStars = true;
    }
    items[lvl].allTime += time;
    items[lvl].tryCnt ++;
    if (cntStars) CountStars();
    
  }
  /// <summary>
  /// Rebuilds allStars, seasonStars and every item's stars from zero, so repeated calls give the
  /// same result. The mode field decides whether the normal or expert limits apply, which is why
  /// dProfile.SetCurProfile sets mode before calling this.
  /// </summary>
  public void CountStars() {
    allStars = 0;
    for (int i = 0; i < Map.maxSeason; ++i) {
      seasonStars[i] = 0;
    }
    lastLvl = -1;
    LevelItem [] list = LevelList.Instance.items;
    for (int i = 0; i < Map.maxLevel; ++i) {
      // lastLvl ends as the index of the first level never tried, or -1 when every level has at
      // least one try.
      if (lastLvl == -1 && items[i].tryCnt == 0) lastLvl = i;
      int star = 0;
      if (items[i].tryCnt > 0) {
        if (mode == ProfileItem.ProgrMode.normal) {
          // Limits are inclusive and checked from gold down: with bestTime 40, gold 30, silver 45
          // and bronze 60 the level gets 2 stars; a time above bronze, or a level never tried,
          // gets 0.
          if (items[i].bestTime <= list[i].timeGold) {
            star = 3;
          } else if (items[i].bestTime <= list[i].timeSilver) {
            star = 2;
          } else if (items[i].bestTime <= list[i].timeBronze) {
            star = 1;
          }
        } else if (mode == ProfileItem.ProgrMode.expert) {
          if (items[i].bestTime <= list[i].expertTimeGold) {
            star = 3;
          } else if (items[i].bestTime <= list[i].expertTimeSilver) {
            star = 2;
          } else if (items[i].bestTime <= list[i].expertTimeBronze) {
            star = 1;
          }
        }
      }
      seasonStars[(int)LevelList.GetSeasonByLevel(i)] += star;
      allStars += star;
      items[i].stars = star;
    }
  }
}

[Serializable]
public class ProfileProgressItem {
  public int level;
  public int stars;
  public float bestTime;
  public float allTime;
  public int tryCnt;
  
  public ProfileProgressItem() {
    level = -1;
    bestTime = 0;
    allTime = 0;
    tryCnt = 0;
  }
}
[Serializable]
public class ProfileAchieve {
  public int gold;
  public int wood;
  public int food;
  public int stone;
  public int worker;
  public int spendGold; //потрачено
  public int spendWood;
  public int spendFood;
  public int spendStone;
  public int maxGold; //помаксимальное колличество ресурса во время игры
  public int maxWood;
  public int maxFood;
  public int maxStone;
  public int buildings; //Построено зданий
  public int sawmill;
  public int market;
  public int houses;
  public int upgradedHouses; //Улучшено домов
  public int house1;
  public int house2;
  public int house3;
  public int house4;
  public int house1Up;
  public int house2Up;
  public int house3Up;
  public int house4Up;
  public int destroyer;   //Уничтожено препятствий
  public int feedPlant;   //Накормлено растений
  public int feedYeti;    //      йетти
  public int feedRobot;   //      роботов
  public int feedMermaid; //      русалок
  public int repairBridge;//Восстановлено мостов
  public int mineGold;  //Рудников золота
  public int mineWood;  //Рудников древесины
  public int mineFood;  //Рудников пищи
  public int noSawmill; //Выигранные без лесопилок
  public int noMarket;   //Выигранные без рынка
  public int noHireWorker;//Выигранные без найма дополнительных рабочих
  public int renta;  //Арендовано мехов
  public int trees;   //водитель грузовика собрал деревьев
  public int complete_1_1;//пройти первую миссию
  public int buildTrain;//Построить рельсовый поезд
  public int repairLift;//Восстановить лифт
  public int explodeBlockage;//Взорвать засоренный проход
  public int buildTitan;//Построить Подводную лодку
  public int buildAirship;//Построить Поднебесную
  public int extinguishFire;//Потушить пожар
  public int completeAllMiss;
  public int completeMissWith10Workers;//Выиграть миссию в которой дается только один рабочий имея на руках 10 рабочих
  public int completeMissWith3Lab;//Выиграть миссию, где требуется построить 3 лаборатории, построив всего одну
  public int completeAnyMissMidnight;//Выиграть миссию между полночью и 6 утра
  public int completeMissWithAllBuildings;//Выиграть миссию построив все подземные здания
  public int emptyGoldMine;//Освободить шахту
  public int findAirship;//Найти золото в Поднебесной
  public ProfileAchieve() {
  }

  /// <summary>
  /// Merges one level's counters, indexed by Achieve.Types, into the lifetime totals: most fields
  /// are summed, the four max fields keep the larger of stored and new value, and the win-only
  /// counters are added only when levelComplete is true. Example: stored maxGold 300 and a level
  /// reporting 250 keeps 300, while stored gold 300 plus 250 becomes 550. dMain.LeaveLevel calls it
  /// once per level left, just before saving.
  /// </summary>
  public void AddInfo(int [] info, bool levelComplete) {
    gold += info[(int)Achieve.Types.gold];
    wood += info[(int)Achieve.Types.wood];
    food += info[(int)Achieve.Types.food];
    stone += info[(int)Achieve.Types.stone];
    worker += info[(int)Achieve.Types.worker];
    
    spendGold += info[(int)Achieve.Types.spendGold];
    spendWood += info[(int)Achieve.Types.spendWood];
    spendFood += info[(int)Achieve.Types.spendFood];
    spendStone += info[(int)Achieve.Types.spendStone];
    
    if (info[(int)Achieve.Types.maxGold] > maxGold) maxGold = info[(int)Achieve.Types.maxGold];
    if (info[(int)Achieve.Types.maxWood] > maxWood) maxWood = info[(int)Achieve.Types.maxWood];
    if (info[(int)Achieve.Types.maxFood] > maxFood) maxFood = info[(int)Achieve.Types.maxFood];
    if (info[(int)Achieve.Types.maxStone] > maxStone) maxStone = info[(int)Achieve.Types.maxStone];
    
    buildings += info[(int)Achieve.Types.buildings];
    sawmill += info[(int)Achieve.Types.sawmill];
    market += info[(int)Achieve.Types.market];
    houses += info[(int)Achieve.Types.houses];
    upgradedHouses += info[(int)Achieve.Types.upgradedHouses];
    
    house1 += info[(int)Achieve.Types.house1];
    house2 += info[(int)Achieve.Types.house2];
    house3 += info[(int)Achieve.Types.house3];
    house4 += info[(int)Achieve.Types.house4];
	
	house1Up += info[(int)Achieve.Types.house1Up];
    house2Up += info[(int)Achieve.Types.house2Up];
    house3Up += info[(int)Achieve.Types.house3Up];
	house4Up += info[(int)Achieve.Types.house4Up];
    
    destroyer += info[(int)Achieve.Types.destroyer];
    feedPlant += info[(int)Achieve.Types.feedPlant];
    feedYeti  += info[(int)Achieve.Types.feedYeti];
    feedRobot  += info[(int)Achieve.Types.feedRobot];
    feedMermaid += info[(int)Achieve.Types.feedMermaid];
    repairBridge += info[(int)Achieve.Types.repairBridge];
    
    mineGold += info[(int)Achieve.Types.mineGold];
    mineWood += info[(int)Achieve.Types.mineWood];
    mineFood += info[(int)Achieve.Types.mineFood];

        renta += info[(int)Achieve.Types.renta];
    trees += info[(int)Achieve.Types.trees];
   
    buildTrain += info[(int)Achieve.Types.buildTrain];
    repairLift += info[(int)Achieve.Types.repairLift];
    explodeBlockage += info[(int)Achieve.Types.explodeBlockage];
    
    buildTitan += info[(int)Achieve.Types.buildTitan];
    buildAirship += info[(int)Achieve.Types.buildAirship];
    extinguishFire += info[(int)Achieve.Types.extinguishFire];
    
    emptyGoldMine += info[(int)Achieve.Types.emptyGoldMine];
    findAirship += info[(int)Achieve.Types.findAirship];

    // For a lost or abandoned level these counters are dropped even when the info array holds
    // values for them.
    if (levelComplete) {
      noSawmill += info[(int)Achieve.Types.noSawmill];
      noMarket += info[(int)Achieve.Types.noMarket];
      noHireWorker += info[(int)Achieve.Types.noHireWorker];
      complete_1_1 += info[(int)Achieve.Types.complete_1_1];
      completeAllMiss += info[(int)Achieve.Types.completeAllMiss];
      completeMissWith10Workers += info[(int)Achieve.Types.completeMissWith10Workers];
      completeMissWith3Lab += info[(int)Achieve.Types.completeMissWith3Lab];
      completeAnyMissMidnight += info[(int)Achieve.Types.completeAnyMissMidnight];
      completeMissWithAllBuildings += info[(int)Achieve.Types.completeMissWithAllBuildings];
	} 
  }
}
