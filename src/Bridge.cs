/*
 * Runs a repairable map object as a state machine over objState: it starts broken, moves to
 * process once the player pays for the repair, and becomes normal when the timer finishes.
 * Clicking the object gives it focus and registers CallBackGI with the shared panel G.GI. Pressing
 * button 0 there spends Repair and sends workers through place. MyProcessMess counts the workers
 * as they arrive and starts the timer once all have come. MyUpdate then advances the timer, fades
 * in the repaired sprite and, at the end, clears the obstacle and credits tasks; talker types are
 * then destroyed.
 */
using UnityEngine;
public class Bridge : Base
{
    /// <summary>
    /// Picks objType, the hint text, the talk sound and the counters credited on completion; the
    /// last five values are talker types.
    /// </summary>
    public enum eBridgeType
    {
        Bridge,
        Rails,
        Stairs,
        PowerStation,
        Gendalf,
        Plant,
        Yeti,
        Robot,
        Mermaid
    }

    public eBridgeType                            BridgeType;
    /// <summary>
    /// Paid when repair starts and refunded on cancel; Repair[0].count also sets how many workers
    /// must arrive.
    /// </summary>
    public dRes[]                                 Repair;
    /// <summary>
    /// Seconds of work after all workers are present; progress is timer divided by this.
    /// </summary>
    public float                                  repairTime;
    [HideInInspector]
    public int                                    bridgeDir;
    public int[]                                  siBroken; //Broken bridge sprite.
    public int[]                                  siNormal; //Normal bridge sprite.
    public tk2dSprite                             spriteOver;   //使用突出精灵来引发修复效应
    public SelectedObj                            selected;
    public arcProgress                            progress;
    public ParticleSystem                         ps;
    /// <summary>
    /// Played 0.3 seconds before completion; a talker stays alive until these particles stop.
    /// </summary>
    public ParticleSystem                         hidePs;
    /// <summary>
    /// Used only by the Bridge type: it starts when all workers arrive and stops on completion.
    /// </summary>
    public ParticleSystem                         psRepair;

    /// <summary>
    /// Looping talk sound, assigned only for talker types.
    /// </summary>
    private Effect.sn  sn;
    /// <summary>
    /// Repair fraction from 0 to 1, shown on the arc and on the panel.
    /// </summary>
    private float      progr;
    /// <summary>
    /// Countdown to the Plant's next idle clip.
    /// </summary>
    private float      idleTimer;
    private bool       talker;
    /// <summary>
    /// Reset to 0 each time workers are sent, then compared with place.NeedWorkers.
    /// </summary>
    private int        workersCome;
    /// <summary>
    /// Text id passed to Lang.GetText for the button 0 hint.
    /// </summary>
    private int        hintId;
    private tk2dSpriteAnimator     anim;

    protected override void MyStart()
    {
        // Every type begins broken, whatever its kind.
        objState = TE.GameObjState.broken;
        
        if (spriteOver != null)
        {
            // The base shows the broken image, and the overlay holds the repaired image while
            // hidden; MyUpdate fades the overlay in by alpha.
            sprite.spriteId = siBroken[bridgeDir];
            spriteOver.transform.position = new Vector3(transf.position.x, transf.position.y, transf.position.z - 0.5f);
            spriteOver.renderer.enabled = false;
            spriteOver.spriteId = siNormal[bridgeDir];
        }
        anim = GetComponent<tk2dSpriteAnimator>(); //Get ness objects and data from prefabs.
        if (anim != null)
        {
            // These callbacks drive the Gendalf and Yeti looping and the Gendalf hit effect.
            anim.AnimationCompleted = AnimComplete;
            anim.AnimationEventTriggered = AnimationEventDelegate;
        }

        // Workers at talker types play talk instead of build, a talk sound loops during work, and
        // the object is removed after completion.
        talker = (BridgeType == eBridgeType.Gendalf ||
                  BridgeType == eBridgeType.Plant ||
                  BridgeType == eBridgeType.Yeti || 
                  BridgeType == eBridgeType.Robot ||
				  BridgeType == eBridgeType.Mermaid);
        if (BridgeType == eBridgeType.Bridge) 
        {
            objType = TE.GameObjType.bridge;
            hintId = 324;
        }
        else if (BridgeType == eBridgeType.Rails)
        {
            objType = TE.GameObjType.rails;
            hintId = 342;
        }
        else if (BridgeType == eBridgeType.Stairs)
        {
            objType = TE.GameObjType.stairs;
            hintId = 343;
        }
        else if (BridgeType == eBridgeType.PowerStation)
        {
            objType = TE.GameObjType.powerStation;
            // Only the power station overrides place.pointsID.
            place.pointsID = new[]{ 0, 1, 2 };
            hintId = 344;
        }
        else if (BridgeType == eBridgeType.Gendalf)
        {
            objType = TE.GameObjType.gendalf;
            hintId = 334;
            sn = Effect.sn.talkGendalf;
        }
        else if (BridgeType == eBridgeType.Plant)
        {
            objType = TE.GameObjType.plant;
            hintId = 335;
            sn = Effect.sn.talkPlant;
        }
        else if (BridgeType == eBridgeType.Yeti)
        {
            objType = TE.GameObjType.yeti;
            hintId = 338;
            sn = Effect.sn.talkYeti;
        }
        else if (BridgeType == eBridgeType.Robot)
        {
            objType = TE.GameObjType.robot;
            hintId = 341;
            sn = Effect.sn.talkRobot;
        }
        else if (BridgeType == eBridgeType.Mermaid)
        {
            objType = TE.GameObjType.mermaid;
            hintId = 340;
            sn = Effect.sn.talkMermaid;
        }
        if (objType == TE.GameObjType.bridge || objType == TE.GameObjType.stairs) //Move bridge or stairs to back.
        {
            transf.Translate(0, 0, 50);
        }
        // idleTimer at 0 lets the Plant idle play on the first frame it is allowed.
        selected.Hide(); //Init.
        progress.Hide();
        idleTimer = 0;
    }

    protected override void MyUpdate()
    {
        if (BridgeType == eBridgeType.Plant && objState == TE.GameObjState.broken) //Plant idle animation.
        {
            idleTimer -= dMain.dt;
            if (idleTimer < 0 && !anim.Playing)
            {
                // The next idle comes 3.25 to 4 seconds later, and only when no clip is playing at
                // that moment.
                idleTimer = Random.Range(3.25f, 4);
                anim.Play("tile");
            }
        }
        // Runs after completion: a talker lingers only while hidePs plays and is then destroyed.
        if (objState == TE.GameObjState.normal && talker && !hidePs.isPlaying)
        {
            Destroy(gameObject);
        }
        // Work ticks only in process once all workers are present; the timer < repairTime check
        // stops the tick at the end.
        if (objState == TE.GameObjState.process && !waitForWorker && timer < repairTime)
        {
            timer += dMain.dt;
            // For example, repairTime 5 and timer 2.5 give progr 0.5; the clamp keeps the final
            // frame's overshoot at 1.
            progr = timer / repairTime;

            if (progr > 1) progr = 1;

            // The Plant starts its 'buy' clip in the last 2.5 seconds if nothing else is playing.
            if (BridgeType == eBridgeType.Plant && timer >= repairTime - 2.5f && !anim.Playing)
            {
                anim.Play("buy");
            }

            SetProgress();

            if (spriteOver != null)
            {
                // The overlay alpha follows progr; with GameConst.hideOld the broken base fades
                // out in step.
                spriteOver.color = new Color(1, 1, 1, progr);
                if (GameConst.hideOld) sprite.color = new Color(1, 1, 1, 1 - progr);
            }
            //Start stars particle, when bridge is repaired.
            if (hidePs != null && timer >= repairTime - 0.3 && !hidePs.isPlaying)
            {
                hidePs.Play();
            }
            //Bridge is repaired.
            if (timer >= repairTime)
            {
                // The obstacle is cleared and the workers are released before the state changes to
                // normal.
                place.CleanObstacle();
                place.LeaveWorker(true);
                Message.Add(Message.MessTypes.bridgeRepairComplete);
                objState = TE.GameObjState.normal;
                progress.Hide();
                if (spriteOver != null)
                {
                    sprite.color = new Color(1, 1, 1, 1);
                    // The base takes the repaired image at full alpha and the overlay is hidden,
                    // so the finished look no longer needs the overlay.
                    sprite.spriteId = siNormal[bridgeDir];
                    spriteOver.renderer.enabled = false;
                }
                selected.Hide();
                // If the panel was showing this object, it drops the callback and mode so it stops
                // calling back here.
                if (focus)
                {
                    G.GI.SetCallBack(null);
                    G.GI.SetMode(TE.GameObjType.none, TE.GameObjState.none);
                    focus = false;
                }
                // Each type adds to its own task counter; Bridge, Plant, Yeti, Robot and Mermaid
                // also add to an achievement.
                if (BridgeType == eBridgeType.Bridge)
                {
                    Achieve.AddInfo(Achieve.Types.repairBridge, 1);
                    TaskMan.Instance.AddInfoTask(TaskMan.TaskType.restoreBridge, 1);
                    psRepair.Stop();
                }
                else if (BridgeType == eBridgeType.Rails) TaskMan.Instance.AddInfoTask(TaskMan.TaskType.restoreRailway, 1);
                else if (BridgeType == eBridgeType.Stairs) TaskMan.Instance.AddInfoTask(TaskMan.TaskType.restoreStairs, 1);
                else if
                    (BridgeType == eBridgeType.PowerStation)
                {
                    TaskMan.Instance.AddInfoTask
                        (TaskMan.TaskType.repairPowerStation, 1);
                    anim.Play("run");
                }
                else if (BridgeType == eBridgeType.Plant)
                {
                    Achieve.AddInfo(Achieve.Types.feedPlant, 1);
                    TaskMan.Instance.AddInfoTask(TaskMan.TaskType.feedPlant, 1);
                }
                else if (BridgeType == eBridgeType.Yeti)
                {
                    Achieve.AddInfo(Achieve.Types.feedYeti, 1);
                    TaskMan.Instance.AddInfoTask(TaskMan.TaskType.feedYeti, 1);
                }
                else if (BridgeType == eBridgeType.Gendalf)
                    TaskMan.Instance.AddInfoTask(TaskMan.TaskType.feedGendalf, 1);
                else if (BridgeType == eBridgeType.Robot)
                {
                    Achieve.AddInfo(Achieve.Types.feedRobot, 1);
                    TaskMan.Instance.AddInfoTask(TaskMan.TaskType.feedRobot, 1);
                }
                else if (BridgeType == eBridgeType.Mermaid)
                {
                    Achieve.AddInfo(Achieve.Types.feedMermaid, 1);
                    TaskMan.Instance.AddInfoTask(TaskMan.TaskType.feedMermaid, 1);
                }
                // Stops the talk loop started when the workers arrived; -1 marks that no sound is
                // active.
                if (audioSourceId != -1)
                {
                    Effect.Instance.Stop(audioSourceId);
                    audioSourceId = -1;
                }
                if (BridgeType == eBridgeType.PowerStation)
                {
                    Effect.Instance.Play(Effect.sn.buildingFinish);
                }
                else
                {
                    Effect.Instance.Play(Effect.sn.bridgeFinish);
                }
                // A talker with no hidePs is destroyed at once; otherwise only the sprite hides,
                // and the check at the top of MyUpdate destroys the object once the particles end.
                if (talker)
                {
                    if (hidePs == null)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        sprite.renderer.enabled = false;
                    }
                }
            }
        }
        // Runs every frame, so button 0 follows resource changes while the object is selected and
        // broken.
        UpdateGameInterfaceInfo();
    }

    /// <summary>
    /// Gendalf moves from idle to 'bang', whose frame event fires the hit effect; the Plant swaps
    /// its idle 'tile' for 'select'; the Mermaid plays 'idle' only when nothing is playing.
    /// </summary>
    protected override void MyMouseEnter()
    {
        if (BridgeType == eBridgeType.Gendalf)
        {
            if (anim.IsPlaying("idle") && objState == TE.GameObjState.broken)
            {
                anim.Play("bang");
            }
        }
        else if (BridgeType == eBridgeType.Plant)
        {
            if (objState == TE.GameObjState.broken)
            {
                if (!anim.Playing || anim.IsPlaying("tile"))
                {
                    anim.Play("select");
                }
            }
        }
        else if (BridgeType == eBridgeType.Mermaid)
        {
            if (!anim.Playing)
            {
                anim.Play("idle");
            }
        }
    }

    protected override void MyMouseLeave(){}

    protected override void MyMouseHover(){}

    /// <summary>
    /// Selects only while broken or in process, and clears the shared click flag in both cases.
    /// </summary>
    protected override void MyMouseClickDown()
    {
        if (objState == TE.GameObjState.broken || objState == TE.GameObjState.process)
        {
            if (!focus) //Select.
            {
                selected.Show();
                focus = true;
                SetGIMode();
                Message.Add(Message.MessTypes.bridgeSelect);
            }
            dMain.isMouseClickDown = false;
        }
    }

    /// <summary>
    /// Refreshes the panel because SetGIMode passes place.obstacleOnTheWay to it.
    /// </summary>
    protected override void MyWayIsClear()
    {
        SetGIMode();
    }

    /// <summary>
    /// Counts arrivals; the last needed worker starts everyone working and lets the timer begin.
    /// </summary>
    protected override void MyProcessMess(DMove worker, Base.MessTypes mess)
    {
        if (mess == MessTypes.workerCame)
        {
            workersCome++;
            // With Repair[0].count 2, the first arrival plays wait, and the second switches both
            // workers to build or talk.
            if (workersCome == place.NeedWorkers)
            {
                for (int i = 0; i < place.idList.Length; i++) //Play "bild" anim for workers waiting for other workers on his place.
                {
                    // -1 marks an empty slot in place.idList.
                    if (place.idList[i] != -1)
                    {
                        if (talker)
                        {
                            G.Work.Workers[place.idList[i]].gnome.PlayAnim(TE.anim_t.talk);
                        }
                        else
                        {
                            G.Work.Workers[place.idList[i]].gnome.PlayAnim(TE.anim_t.build);
                        }
                        G.Work.Workers[place.idList[i]].SetFaceDir();//开始动画时，修改工人面朝方向
                    }
                }
                // Clearing this flag is what lets MyUpdate start the timer.
                waitForWorker = false;
                if (talker) 
                {
                    audioSourceId = Effect.Instance.Play(sn, true);
                }
                if (spriteOver != null)
                {
                    spriteOver.renderer.enabled = true;
                }
                if (BridgeType == eBridgeType.Yeti)
                {
                    anim.Play("start");
                }
                else if (BridgeType == eBridgeType.Robot || BridgeType == eBridgeType.Mermaid)
                {
                    anim.Play("talk");
                }
                if (BridgeType == eBridgeType.Bridge)
                {
                    psRepair.Play();
                }
                // Hides the cancel button, which is shown only while waiting for workers.
                if (focus)
                {
                    G.GI.Buttons[0].Visible = false;
                    G.GI.SetHintTextToEmpty();
                }
            }
            else //This worker wait for other workers. :)
            {
                worker.gnome.PlayAnim(TE.anim_t.wait); //Play "wait" for this worker.
            }
        }
    }

    /// <summary>
    /// Acts only while focused: it registers CallBackGI and passes the obstacle, type and state to
    /// the panel; in process it shows button 0 only while workers are still on their way.
    /// </summary>
    private void SetGIMode()
    {
        if (focus)
        {
            G.GI.SetCallBack(CallBackGI);
            G.GI.SetObstacle(place.obstacleOnTheWay);
            G.GI.SetMode(objType, objState);
            if (objState == TE.GameObjState.process)
            {
                if (talker)
                {
                    G.GI.IconSpriteId = 137;
                }
                else
                {
                    G.GI.IconSpriteId = 134;
                }
                G.GI.Buttons[0].Visible = waitForWorker;
                if (waitForWorker)
                {
                    G.GI.Buttons[0].Enable = true;
                }
            }
            UpdateGameInterfaceInfo();
        }
    }

    /// <summary>
    /// Enables button 0 only when the player can afford Repair.
    /// </summary>
    private void UpdateGameInterfaceInfo()
    {
        if (focus && objState == TE.GameObjState.broken)
        {
            G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(Repair);
        }
    }

    /// <summary>
    /// The arc over the object always updates, and the panel bar updates only when this object is
    /// focused.
    /// </summary>
    private void SetProgress()
    {
        progress.SetProgress(progr);
        if (focus)
        {
            G.GI.SetProgress(progr);
        }
    }

    /// <summary>
    /// After any clip, Gendalf returns to 'idle' and Yeti loops 'talk'.
    /// </summary>
    private void AnimComplete(tk2dSpriteAnimator sprAnim, tk2dSpriteAnimationClip clip)
    {
        if (BridgeType == eBridgeType.Gendalf)
        {
            anim.Play("idle");
        }
        else if (BridgeType == eBridgeType.Yeti)
        {
            anim.Play("talk"); //Like idle.
        }
    }

    /// <summary>
    /// Every frame event on Gendalf plays the particles and the hit sound; other types ignore
    /// events.
    /// </summary>
    private void AnimationEventDelegate(tk2dSpriteAnimator sprAnim, tk2dSpriteAnimationClip clip, int frameNum)
    {
        if (BridgeType == eBridgeType.Gendalf)
        {
            ps.Play();
            Effect.Instance.Play(Effect.sn.gendalfHit);
        }
    }

    /// <summary>
    /// When broken, button 0 shows this type's hint if the scroll reports enough resources, else
    /// the button's default hint; in process it shows a hint only while waiting.
    /// </summary>
    private void SetGIHintText(int btn)
    {
        if (objState == TE.GameObjState.broken)
        {
            if (btn == 0)
            {
                if (G.GI.scroll.HaveRes)
                {
                    G.GI.SetHintText(Lang.GetText(hintId));
                }
                else
                {
                    G.GI.SetHintText(btn);
                }
            }
        }
        else if (objState == TE.GameObjState.process)
        {
            if (btn == 0 && waitForWorker)
            {
                G.GI.SetHintText(btn);
            }
        }
    }

    /// <summary>
    /// 99 deselects; button 0 starts the repair when broken, or cancels while in process.
    /// </summary>
    private void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos)
    {
        if (mouseAction == MiddleGI.btnMouseAction_t.enter && 
            objState == TE.GameObjState.broken && btn == 0) //Show button action scroll.
        {
            G.GI.scroll.ShowScroll(pos, Repair);
        }
        SetGIHintText(btn);

        var clickdown = mouseAction == MiddleGI.btnMouseAction_t.clickDown;
        if (btn == 99) //Button unselect.
        {
            focus = false;
            selected.Hide();
            Message.Add(Message.MessTypes.bridgeUnSelect);
        }
        else if (objState == TE.GameObjState.process)
        {
            // Refunds Repair, recalls the workers and returns to broken before any work is
            // counted.
            if (btn == 0 && clickdown) //Back slab.
            {
                waitForWorker = false;
                objState = TE.GameObjState.broken;
                GameRes.Instance.AddResources(Repair);
                place.GoBackWorker(true);
                SetGIMode();
                progress.Hide();
            }
        }
        else if (objState == TE.GameObjState.broken && clickdown && btn == 0)
        {
            // The worker count comes from the first Repair entry, so Repair must not be empty.
            place.NeedWorkers = Repair[0].count;
            var anim_t = TE.anim_t.build;
            if (talker)
            {
                anim_t = TE.anim_t.talk;
            }
            // State, payment and timer change only when SendWorker succeeds; otherwise nothing is
            // charged.
            if (place.SendWorker(anim_t))
            {
                UnPauseGame();
                Message.Add(Message.MessTypes.repairBridge);
                workersCome = 0;
                objState = TE.GameObjState.process;
                waitForWorker = true;
                GameRes.Instance.UseResources(Repair);
                timer = 0;
                progr = 0;
                if (talker)
                {
                    progress.Show(137);
                }
                else
                {
                    progress.Show(134);
                }

                SetGIMode();
                SetProgress();
            }
        }
    }
}
