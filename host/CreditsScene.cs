// Scene 58, the closing credits: CutSceneEnd with four walking dwarfs, the logo, the titles and
// the end, then back to the map.
using UnityEngine;
using static Build;

static class CreditsScene
{
  public static void Load()
  {
    // The credits hang under a new root object named "scene".
    var end = Add<CutSceneEnd>("credits", Obj("scene").transform);
    Transform t = end.transform;
    // All four walkers share a 2 s looping walk clip. Their start times step by 0.5 s, a quarter
    // of the clip, so each dwarf is at a different point in its stride.
    Animation[] walkers = Many(4, i => Anim("walker" + (i + 1), t, Clip("walk", 2, WrapMode.Loop)));
    end.animWorker1 = walkers[0];
    end.animWorker2 = walkers[1];
    end.animWorker3 = walkers[2];
    end.animWorker4 = walkers[3];
    end.animTime1 = 0;
    end.animTime2 = 0.5f;
    end.animTime3 = 1;
    end.animTime4 = 1.5f;
    // The four credit texts are made hidden by UnityText, while the logo and the full-screen
    // background are made visible.
    end.profession = UnityText("creditsWhat", t, 512, 420);
    end.name = UnityText("creditsWho", t, 512, 380);
    end.thanks = UnityText("creditsThanks", t, 512, 400);
    end.theEnd = UnityText("creditsEnd", t, 512, 400);
    end.logo = Sprite("creditsLogo", t, 512, 500, 300, 150, true);
    end.bg = Sprite("creditsBg", t, 512, 384, 1024, 768, true);
    end.alphaSpeed = 2;
    end.logoDisplayTime = 2;
    end.titreDisplayTime = 1.5f;
    end.theEndDisplayTime = 2;
    end.stayTime = 0.3f;
    end.timerToEnd = 36;
  }
}
