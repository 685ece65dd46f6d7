// Level 1's opening: the cut scene (the flood breaks the houses at 10 s and calls the tutorial at
// 17 s) and the tutorial, whose steps wait for the messages the game posts. Texts: 900 + step.
using System.Collections.Generic;
using UnityEngine;
using static Build;
using MT = Message.MessTypes;

static partial class LevelScene
{
  static void FirstLevel(Transform t, CurveMove top, CurveMove bottom)
  {
    // The game panels start hidden during the cut scene, overriding the shown flags set in Load.
    top.shown = bottom.shown = false;
    var cut = Add<CutSceneLvl1>("cutScene", t);
    var shade = cut.gameObject.AddComponent<ShadeBase>();
    shade.sprite = Sprite("flood", cut.transform, 512, 384, 683, 384);
    cut.shade = shade;
    cut.shadeAlphaSpeed = 1;
    cut.placesToBreak = HousePlaces;

    var tutor = Add<Tutorial>("tutorial", t);
    // Every message speaks as the Niliam person.
    tutor.showGui = 1;
    var msg = new TutorMessage {
      bg = Sprite("tutorBg", tutor.transform, 300, 600, 400, 120),
      person = Sprite("tutorPerson", tutor.transform, 140, 600, 80, 80),
      personName = Text("tutorName", tutor.transform, 140, 540),
      text = Text("tutorText", tutor.transform, 340, 620),
      clickToContinueTxt = Text("tutorContinue", tutor.transform, 340, 560),
      skip = Button("tutorSkip", tutor.transform, 460, 560, 80, 30) };
    msg.skip.Text = "Skip";
    tutor.tutorMsg = msg;
    tutor.arrows = Many(2, i => Arrow("arrow" + (i + 1), tutor.transform));
    // Four steps with texts 900 to 903. The first starts on the cut scene message and ends on a
    // mouse click with the mouse locked. Each later step starts on tutorItemComplete and ends when
    // the game posts its goal: a hire, a worker sent to cut a tree, a house repaired.
    tutor.items = new List<TutorItem> {
      Step(900, MT.t_cutScene1, MT.mouseClick, true),
      Step(901, MT.tutorItemComplete, MT.hireWorker, false, new Vector2(512, 340), new Vector2(735, 140)),
      Step(902, MT.tutorItemComplete, MT.sendWorkerToCutTree, false),
      Step(903, MT.tutorItemComplete, MT.repairHouseComplete, false, new Vector2(790, 700)) };
    // The side hints use texts 904 to 910 and all share the second arrow. The hire hint points
    // first at the town hall and then at (735, 140), the same two points as step 901.
    tutor.t_TreeNoWorker = new ti_HireWorker {
      active = true, mainHouse = townHall, msg = Say(904), arrow = tutor.arrows[1],
      arrowInfo = new[] { new ArrowInfo { pos = new Vector2(512, 340) }, new ArrowInfo { pos = new Vector2(735, 140) } },
      msgReceiveToStart = 1, showMsgTime = 5 };
    tutor.t_RepairHouse = new ti_RepairHouse { msg = Say(905), arrow = tutor.arrows[1] };
    tutor.t_BuildHouse = new ti_BuildHouse { msg = Say(906), arrow = tutor.arrows[1] };
    tutor.t_RepairBridge = new ti_RepairBridge { msg = Say(907), arrow = tutor.arrows[1] };
    tutor.t_BuildSawmill = new ti_BuildSawmill { msg = Say(908), arrow = tutor.arrows[1] };
    tutor.t_UpgradeHouse = new ti_UpgradeHouse { msg = Say(909), arrow = tutor.arrows[1] };
    tutor.t_DestroyHouse = new ti_DestroyHouse { msg = Say(910), arrow = tutor.arrows[1] };
  }

  static TutorMsgInfo Say(int textId)
  {
    return new TutorMsgInfo { textId = textId, person = TutorMsgInfo.PersonType.Niliam };
  }

  /// <summary>
  /// With no arrow points, arrowInfo is an empty array.
  /// </summary>
  static TutorItem Step(int textId, MT start, MT complete, bool lockMouse, params Vector2[] arrows)
  {
    return new TutorItem {
      msg = Say(textId), actionToStart = start, actionToComplete = complete, lockMouse = lockMouse,
      arrowInfo = System.Array.ConvertAll(arrows, p => new ArrowInfo { pos = p }) };
  }

  static TutorialArrow Arrow(string name, Transform parent)
  {
    var arrow = Add<TutorialArrow>(name, parent);
    arrow.sprite = Sprite(name + "Sprite", arrow.transform, 0, 0, 30, 30);
    // The arrow's pointing clip has length 1 and loops.
    arrow.sprite.gameObject.AddComponent<Animation>().clip = Clip("point", 1, WrapMode.Loop);
    return arrow;
  }
}
