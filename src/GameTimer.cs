/*
 * Handles the level timer and star rating. Start reads the gold, silver and bronze time limits for
 * the level and progress mode, and places two markers on the bar. StartTimer plays an intro that
 * fills the progress bar, after which playTime counts up and prize drops from 3 to 2 to 1 to 0 as
 * each limit passes. Each drop makes a star fall, and the drop to 0 also calls TimeIsUp. The bar
 * shows the fraction of bronze time that remains. Instance is set in Start.
 */
using UnityEngine;
using System;

public class GameTimer : MonoBehaviour {

  public float playTime;
  public tk2dTextMesh timerText;
  public tk2dSprite star1;
  public tk2dSprite star2;
  public float hHeight;

  public System.Action<bool> PausedChange;

  public static GameTimer Instance;

  private bool paused;
  public bool Paused {
    get { return paused; } 
    set { paused = value;
          if (PausedChange != null) PausedChange(paused);
        }
  }

  private dProgress progress;

  private enum gtStates { waitForStarting = 0, playIntro, process, paused, }
  
  private gtStates state;

  private float introProgr;

  private int prize;
  private float goldTime;
  private float silverTime;
  private float bronzeTime;

  private CustomUtil.ChangeValueF changeAlpha;

  public static string GetMinSecStrByTime (float timeSec) {
    // For example, 125.7 s gives minutes 2 and seconds 125 - 120 = 5, which formats as "02:05".
    var minutes = (int)(timeSec / 60.0f);
    var minutesStr = minutes < 10 ? "0" + minutes.ToString() : minutes.ToString();

    var seconds = (int)timeSec - minutes * 60;
    var secondsStr = seconds < 10 ? "0" + seconds.ToString() : seconds.ToString();

    return minutesStr + ":" + secondsStr; 
  }

  public void StartTimer() {
    state = gtStates.playIntro;
    // Going through the property raises PausedChange.
    Paused = false;
  }

  public int Stars {
    get { return prize; }
  }

  public void SetTimeInfoToProfile() {
    // LevelInfo.level is 1-based, so 1 is subtracted to index the level list.
    G.curProfile.CurProgress.UpdateLvlInfo(LevelInfo.Instance.level-1, playTime);
  }

	// Use this for initialization
	private void Start () {
    Instance = this;
    // The field is written directly, so no PausedChange event is raised here.
    paused = true;
    prize = 3;
    playTime = 0.0f;
    progress = GetComponent<dProgress>();
    progress.Progress = 0.0f;
    progress.Visible = true;
    changeAlpha = new CustomUtil.ChangeValueF(1.5f, SetAlpha);
    int level = LevelInfo.Instance.level-1;
    if (G.curProfile.CurProgress.mode == ProfileItem.ProgrMode.normal) {
      goldTime = LevelList.Instance.items[level].timeGold;
      silverTime = LevelList.Instance.items[level].timeSilver;
      bronzeTime = LevelList.Instance.items[level].timeBronze;
    }	else if (G.curProfile.CurProgress.mode == ProfileItem.ProgrMode.expert) {
      goldTime = LevelList.Instance.items[level].expertTimeGold;
      silverTime = LevelList.Instance.items[level].expertTimeSilver;
      bronzeTime = LevelList.Instance.items[level].expertTimeBronze;
    }
    
    // Maps a time onto the bar, where 0 gives +hHeight and bronzeTime gives -hHeight. For example,
    // gold 30 with bronze 60 gives y = 0. Note that star2 takes its x and z from star1.
    star1.transform.localPosition = new Vector3(star1.transform.localPosition.x, 
	                                            hHeight - hHeight*2*goldTime/bronzeTime, 
	                                            star1.transform.localPosition.z);
    star2.transform.localPosition = new Vector3(star1.transform.localPosition.x, 
	                                            hHeight - hHeight*2*silverTime/bronzeTime, 
	                                            star1.transform.localPosition.z);
    introProgr = 0.0f;
    state = gtStates.waitForStarting;
	}

	// Update is called once per frame
	private void Update () {
    if (state == gtStates.waitForStarting) return;

    if (state == gtStates.playIntro) {
      // The intro fills the bar in about 0.67 s (1 / 1.5).
      introProgr += 1.5f * dMain.npDt;
      if (introProgr >= 1.0f) {
        introProgr = 1;
        state = gtStates.process;
      }
      progress.Progress = introProgr;
    } else if (state == gtStates.process) {
      playTime += dMain.dt;
      // Only the threshold for the current prize is checked, so at most one star is lost per
      // frame.
      if (prize == 3) {
        if (playTime > goldTime) {
          prize = 2;
          changeAlpha.Value = 1.0f;
	      changeAlpha.Change(0.0f);
          NoTime();
        }
      } else if (prize == 2) {
        if (playTime > silverTime) {
          prize = 1;
          changeAlpha.Value = 1.0f;
          changeAlpha.Change(0.0f);
          NoTime();
        }
      } else if (prize == 1) {
        if (playTime > bronzeTime) {
          // no time => lose !!!!
          prize = 0;
          NoTime();
          dMain.Instance.TimeIsUp();
        }
      }

      if (timerText != null) timerText.text = ((int)playTime).ToString();
      // For example, with bronze 60 and playTime 45 the bar shows (60 - 45) / 60 = 0.25.
      if (playTime > bronzeTime) progress.Progress = 0;
      else progress.Progress = (bronzeTime - playTime) / bronzeTime;
      changeAlpha.UpdateVal(dMain.dt);
    } else if (state == gtStates.paused) { // do nothing

    }
	}

  private void NoTime() {
    Effect.Instance.Play(Effect.sn.noTime);
    // prize has already been decremented, so 2 drops stars[0], 1 drops stars[1] and 0 drops
    // stars[2].
    G.GI.stars[2-prize].Fall();
  }
  
  private void SetAlpha(float val) {
    // Fades the marker for the limit just passed: at prize 2 it fades star1 (gold), at prize 1
    // star2 (silver), and at 0 it changes nothing.
    if (prize == 2) star1.color = new Color(star1.color.r, star1.color.g, star1.color.b, val);
    else if(prize == 1) star2.color = new Color(star2.color.r, star2.color.g, star2.color.b, val); 
  }

}
