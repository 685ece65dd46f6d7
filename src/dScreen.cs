/*
 * Picks the full-screen resolution, forces full screen on displays not larger than 1024x768, and
 * maps the mouse into a fixed 1024x768 space scaled to fit the camera with centred bars.
 */
using System;
using UnityEngine;

public class dScreen : MonoBehaviour {
  public static dScreen Instance;
  public bool onlyFullscreen;
  public const float needW = 1024.0f;
  public const float needH = 768.0f;
  public const float wideW = 1366f;
  public float aspect;
  public float mdx, mdy;
  tk2dCamera cam;
  public CustomRes[] res;
  public int maxWidth; public int maxHeight;
  public CustomRes properRes;
  
  public void Init() {
    Instance = this;
    cam = GetComponent<tk2dCamera>();
    SetProperResolution();
    onlyFullscreen = false;
    // Windowed mode is allowed only when both dimensions exceed 1024x768.
    if (properRes.width > needW && properRes.height > needH) {
      onlyFullscreen = false;
    } else {
      onlyFullscreen = true;
    }
    if (G.curProfile != null) {
      FullScreen = G.curProfile.options.fullscreen;
    } else {
      FullScreen = true;
    }
  }
  public bool FullScreen {
    get { return Screen.fullScreen; }
    set {
      bool toFullscreen = value;
      // A windowed request becomes full screen when onlyFullscreen is set, and SetResolution runs
      // only when the mode actually changes.
      if (onlyFullscreen && !toFullscreen) {
        toFullscreen = true;
      }
      if (toFullscreen != Screen.fullScreen) {
        if (toFullscreen) { 
          Screen.SetResolution(properRes.width, properRes.height, true);
        } else { 
          Screen.SetResolution(1024, 768, false);
        }
      }
    }
  }
  /// <summary>
  /// Scales by height unless that overflows the width. Example: 1920x1080 gives aspect 1.40625, mdx
  /// 240, mdy 0, so pixel x 240 maps to 0 and 1680 to 1024; a 1024x1024 view gives aspect 1, mdx 0,
  /// mdy 128.
  /// </summary>
  public Vector2 MousePos {
    get {
      float screenW = cam.ScreenCamera.pixelWidth;
      float screenH = cam.ScreenCamera.pixelHeight;
      aspect = screenH/needH;
      if (aspect*needW > screenW) {
        aspect = screenW/ needW;
        mdy = Mathf.Floor((screenH - needH*aspect)/2);
        mdx = Mathf.Floor((screenW - needW*aspect)/2);
      } else {
        mdy = 0.0f;
        mdx = Mathf.Floor((screenW - needW*aspect)/2);
      }
      return new Vector2((Input.mousePosition.x - mdx)/aspect, (Input.mousePosition.y - mdy)/aspect);
    }
  }

  void SetProperResolution() {
    Resolution[] resolutions = Screen.resolutions;
    res = new CustomRes[resolutions.Length];
    maxWidth = 0;
    maxHeight = 0;
    for (int i = 0; i < resolutions.Length; ++i) {
      res[i] = new CustomRes(resolutions[i]);
      if (resolutions[i].width > maxWidth) maxWidth = resolutions[i].width;
      if (resolutions[i].height > maxHeight) maxHeight = resolutions[i].height;
    }
    // properRes is the last entry of Screen.resolutions.
    properRes = new CustomRes(resolutions[resolutions.Length-1]);
  }
  void Update() {
  }
}
[System.Serializable]
public class CustomRes {
  public int width;
  public int height;
  public CustomRes(Resolution r) {
    width = r.width;
    height = r.height;
  }
}
