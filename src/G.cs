using UnityEngine;

//Ссылки на единственные объекты игры. Каждый объект записывает себя сюда в своем Awake.
public class G {
  public static MiddleGI GI;
  public static ProfileItem curProfile;
  public static DWorkManager Work;
  public static DropResManager Drop;
  public static dShade Shade;
  public static dFade Fade;
  public static dProfile Profile;
  public static YNMessage YNMess;
  public static Options Opt;
  public static dCursor Curs;
  public static Tutorial Tutor;
}
