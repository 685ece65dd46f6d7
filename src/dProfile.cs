/*
 * Owns the profile file: it builds the path under the user's application-data folder, creates an
 * empty file when none exists, deserializes ProfileList from it and serializes it back in
 * SaveData. When the XML cannot be parsed, which includes a freshly created empty file, an empty
 * list is used instead. SetCurProfile then publishes the chosen profile through G.curProfile,
 * after Init has run as dMain.Awake does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class dProfile : MonoBehaviour {

  public const float defMusicVolume = 0.3f;
  public const float defEffectVolume = 0.75f;
  public const bool defCursor = true;
  public const bool defFullScreen = true;

  public ProfileList profile;
  public bool noProfile;
  private string filePath;

  public void SaveData() {
    Debug.Log("Save profile data");
    XmlSerializer serializer = new XmlSerializer(typeof(ProfileList));
    TextWriter textWriter = new StreamWriter(filePath);
    serializer.Serialize(textWriter, profile);
    textWriter.Close();
    textWriter = null;
  }
  /// <summary>
  /// Rejects null, empty and exact, case-sensitive duplicates of existing names.
  /// </summary>
  public bool CheckUserName(string name) {
    bool nameIsCorrect = true;
    if (name == null || name == string.Empty) {
      nameIsCorrect = false;
    } else {
      for (int i = 0; i < profile.items.Count; ++i) {
        if (name == profile.items[i].userName) {
          nameIsCorrect = false;
          break;
        }
      }
    }
    return nameIsCorrect;
  }
  public int AddProfile(string name) {
    profile.items.Add(CreateProfile(name));
    return profile.items.Count-1;
  }
  public void DeleteProfile(int i) {
    profile.items.RemoveAt(i);
  }
  /// <summary>
  /// -1 keeps the stored index, any out-of-range index falls back to 0, and an empty list leaves
  /// G.curProfile null. Both records get their mode set before CountStars, since mode chooses the
  /// time limits, and CurProgress is re-pointed last.
  /// </summary>
  public void SetCurProfile(int nProfile) {
    if (nProfile != -1) {
      profile.curProfile = nProfile;
    }
    if (profile.curProfile < 0 || profile.curProfile >= profile.items.Count) {
      profile.curProfile = 0;
    }
    if (profile.items.Count == 0) {
      G.curProfile = null;
    } else {
      G.curProfile = profile.items[profile.curProfile];
      G.curProfile.progrNormal.mode = ProfileItem.ProgrMode.normal;
      G.curProfile.progrExpert.mode = ProfileItem.ProgrMode.expert;
      G.curProfile.progrNormal.CountStars();
      G.curProfile.progrExpert.CountStars();
      G.curProfile.SetCurProgressByMode();
      AchieveList.Instance.Reload();
    }
  }
  void CheckAndCreateFilePath() {
    filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
    // Survey builds keep their profiles in a separate folder from regular ones.
    if (dMain.Instance.survey) {
      filePath = Path.Combine(filePath, "Brightwell Studio", "FableOfDwarfs_Survey");
    } else {
      filePath = Path.Combine(filePath, "Brightwell Studio", "FableOfDwarfs");
    }
    DirectoryInfo dInfo = new DirectoryInfo(filePath);
    if (!dInfo.Exists) {
      dInfo.Create();
    }
    filePath = Path.Combine(filePath, "Profiles.xml");
    if (!File.Exists(filePath)) {
      FileStream stream = File.Create(filePath);
      stream.Close();
      stream = null;
    }
  }
    void LoadData() {
    Debug.Log("profile load start");
    noProfile = false;
    XmlSerializer serializer = new XmlSerializer(typeof(ProfileList));
    StreamReader reader = new StreamReader(filePath);
    try {
      profile = (ProfileList)serializer.Deserialize(reader);
    } catch (Exception e) when (e is System.Xml.XmlException || e.InnerException is System.Xml.XmlException) {
      noProfile = true;
      profile = new ProfileList();
      profile.curProfile = 0;
      profile.items = new List<ProfileItem>();
      Debug.Log("def load");
    }
    reader.Close();
    reader = null;
    Debug.Log("profile load end");
  }
  ProfileItem CreateProfile(string name) {
    // progrNormal and progrExpert are assigned before Mode in the initializer, so the Mode setter
    // finds progrNormal and CurProgress is not null.
    return new ProfileItem() {
      userName = name,
      progrNormal = new ProfileProgress(),
      progrExpert = new ProfileProgress(),
      Mode = ProfileItem.ProgrMode.normal,
      options = new ProfileOptions(),
      achieve = new ProfileAchieve()
    };
  }

  public void Init() {
    CheckAndCreateFilePath();
    LoadData();

    G.Profile = this;
    AchieveList.Instance = GetComponent<AchieveList>();
    // AchieveList.Instance is set first because SetCurProfile reloads it.
    SetCurProfile(-1);
    DontDestroyOnLoad(this);
  }
}
