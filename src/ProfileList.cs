using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class ProfileList {
  public int curProfile;
  public List<ProfileItem> items;
}
[Serializable]
public class ProfileItem {
  public string userName;

  public ProfileOptions options;

  ProfileProgress progress;
  public ProfileProgress progrNormal;
  public ProfileProgress progrExpert;

  public ProfileAchieve achieve;

  public enum ProgrMode {normal = 0, expert = 1}
  ProgrMode mode;
  
  public ProfileProgress CurProgress { get { return progress; } }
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
    cursor = dProfile.defCursur;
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
  
  public ProfileProgress() {
    allStars = 0;
    seasonStars = new int[Map.maxSeason];
    items = new ProfileProgressItem[Map.maxLevel];
    for (int i = 0; i < Map.maxLevel; ++i) {
      items[i] = new ProfileProgressItem();
      items[i].level = i+1;
    }
  }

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
  public void CountStars() {
    allStars = 0;
    for (int i = 0; i < Map.maxSeason; ++i) {
      seasonStars[i] = 0;
    }
    lastLvl = -1;
    LevelItem [] list = LevelList.Instance.items;
    for (int i = 0; i < Map.maxLevel; ++i) {
      if (lastLvl == -1 && items[i].tryCnt == 0) lastLvl = i;
      int star = 0;
      if (items[i].tryCnt > 0) {
        if (mode == ProfileItem.ProgrMode.normal) {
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

  public void AddInfo(int [] info, bool levelComplete) {
    gold += info[0];
    wood += info[1];
    food += info[2];
    stone += info[3];
    worker += info[4];
    
    spendGold += info[5];
    spendWood += info[6];
    spendFood += info[7];
    spendStone += info[8];
    
    if (info[9] > maxGold) maxGold = info[9];
    if (info[10] > maxWood) maxWood = info[10];
    if (info[11] > maxFood) maxFood = info[11];
    if (info[12] > maxStone) maxStone = info[12];
    
    buildings += info[13];
    sawmill += info[14];
    market += info[15];
    houses += info[16];
    upgradedHouses += info[17];
    
    house1 += info[18];
    house2 += info[19];
    house3 += info[20];
    house4 += info[21];
	
	house1Up += info[22];
    house2Up += info[23];
    house3Up += info[24];
	house4Up += info[25];
    
    destroyer += info[26];
    feedPlant += info[27];
    feedYeti  += info[28];
    feedRobot  += info[29];
    feedMermaid += info[30];
    repairBridge += info[31];
    
    mineGold += info[32];
    mineWood += info[33];
    mineFood += info[34];

        renta += info[38];
    trees += info[39];
   
    buildTrain += info[58];
    repairLift += info[59];
    explodeBlockage += info[60];
    
    buildTitan += info[61];
    buildAirship += info[62];
    extinguishFire += info[63];
    
    emptyGoldMine += info[69];
    findAirship += info[70];

    if (levelComplete) {
      noSawmill += info[35];
      noMarket += info[36];
      noHireWorker += info[37];
      complete_1_1 += info[57];
      completeAllMiss += info[64];
      completeMissWith10Workers += info[65];
      completeMissWith3Lab += info[66];
      completeAnyMissMidnight += info[67];
      completeMissWithAllBuildings += info[68];
	} 
  }
}
