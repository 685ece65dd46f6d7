/*
 * Runs a repairable tower that, once rebuilt, has invited workers carry water from one water point
 * to grapes until every grape is revived. Player actions arrive through CallBackGI. In the broken
 * state, button 0 spends Repair and sends builders, which puts the tower in process. MyUpdate then
 * advances a timer to repairTime and switches to normal. In the normal state each invited worker
 * owns a workerWatering slot: an idle slot is given the neediest grape, SendWateringGrape queues
 * it, and only one slot at a time (curWII) fills its bucket before ProcessMessGetWater sends it
 * on. When all grapes reach state 3, the task is reported and every worker is released.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WaterTower : Base {

    /// <summary>
    /// Resources spent to start the repair and refunded by CancelAction; Repair[0].count also sets
    /// how many builders must arrive.
    /// </summary>
    public dRes[] Repair;
    /// <summary>
    /// Place point ids given to the builders when the repair starts.
    /// </summary>
    public int[] repairPoints;
    /// <summary>
    /// Indexes into place.ExtraPoints, one per worker slot; MyStart reads one entry for each of
    /// place.maxWorkers slots, so the array needs at least that many.
    /// </summary>
    public int[] waterPoints;
    /// <summary>
    /// Seconds of building; progress is timer / repairTime, clamped to 1.
    /// </summary>
    public float repairTime;
    /// <summary>
    /// Bounds passed to Random.Range for the delay handed to Grape.NeedWater when a grape is
    /// chosen.
    /// </summary>
    public float minTime, maxTime;
    
    /// <summary>
    /// The index in this array is the grape id stored in targGrapeId; MyStart writes it into each
    /// grape.
    /// </summary>
    public Grape[] Grapes;

    public SelectedObj selected;
    public arcProgress progress;

    public tk2dSprite spriteOver;

    public tk2dSpriteAnimator animWater;
    public tk2dSpriteAnimator animWater2;
    public tk2dSpriteAnimator animTap;
    public tk2dSpriteAnimator animBarrel;
    
    /// <summary>
    /// Interval, in dMain.dt units, between searches for idle slots that can take a grape.
    /// </summary>
    const float checkTime = 1;

    const int sprIdNormal = 0;
    const int sprIdBroken = 1;

    /// <summary>
    /// Number of invited watering workers; slots 0..workersIn-1 are in use, because an invite fills
    /// workInfo[workersIn] and a release frees the last slot.
    /// </summary>
    int workersIn = 0;
    /// <summary>
    /// Counts workerCame messages from builders; during repair, reaching place.NeedWorkers starts
    /// the timer.
    /// </summary>
    int workersCome = 0;
    
    /// <summary>
    /// True while the current slot's worker stands at the water point; together with curWII it
    /// limits the water point to one worker at a time.
    /// </summary>
    bool isGetWater = false;
    /// <summary>
    /// Slot currently sent to or standing at the water point, or -1 when the point is free.
    /// </summary>
    int curWII = -1;

    float checkForWaterTimer;

    /// <summary>
    /// Set once all grapes reach state 3; after that, clicks no longer focus the tower and the
    /// completion check is not repeated.
    /// </summary>
    bool complete = false;

    float progr;
    public workerWatering[] workInfo;
    /// <summary>
    /// FIFO of slot ids waiting to fetch water; MyUpdate serves the head, and an entry leaves only
    /// when its worker sets off for the grape or is released.
    /// </summary>
    List<int> workerInfoIdQueue;

    public WaterTower() {
    }

    /// <summary>
    /// Finds the slot whose target is grapeId, queues it for water and returns true; with no such
    /// slot it logs and returns false.
    /// </summary>
    public bool SendWateringGrape(int grapeId) {
        int wii = GetWorkInfoIdByGrapeId(grapeId);

        if (wii > -1) {
            workerInfoIdQueue.Add(wii);
            workInfo[wii].state = workerWatering.wwStates.waitForGettingWater;
            return true;
        } else {
            Debug.Log("wii = -1!");
        }

        return false;
    }

    /// <summary>
    /// Sends the slot's worker back to his base node with the slot's ProcessMess as callback, so
    /// his arrival runs WorkerComeToHisSpot and makes the slot idle again; the targets are cleared
    /// so CheckFreeWorkersForNeedWater can assign a new grape.
    /// </summary>
    public void ReturnWorkerToSpot(int grapeId) {
        int wii = GetWorkInfoIdByGrapeId(grapeId);

        if (wii > -1) {
            G.Work.SendWorker(G.Work.Workers[workInfo[wii].workerId], workInfo[wii].baseNodeId, TE.anim_t.wait, TE.anim_t.bucketRunEmpty, workInfo[wii].ProcessMess);
            workInfo[wii].targNodeId = -1;
            workInfo[wii].targGrapeId = -1;
            workInfo[wii].state = workerWatering.wwStates.goToSpot;
        } else {
            Debug.Log("wii = -1!");
        }
    }

    protected override void MyStart() {
        objState = TE.GameObjState.broken;
        sprite.spriteId = sprIdBroken;

        // Half a unit lower in z puts the overlay in front of the broken sprite; it stays hidden
        // until the builders arrive and then fades in as progress rises.
        spriteOver.transform.position = new Vector3(transf.position.x, transf.position.y, transf.position.z - 0.5f);
        spriteOver.renderer.enabled = false;
        spriteOver.spriteId = sprIdNormal;

        isGetWater = false;
        selected.Hide();
        progress.Hide();

        // Each grape gets a back-reference and an id equal to its array index, which is what the
        // slots store as targGrapeId.
        for (int i = 0; i < Grapes.Length; i++) {
            Grapes[i].tower = this;
            Grapes[i].id = i;
        }

        // One slot per possible worker. Each slot's base node comes from waterPoints, and its
        // arrival callback is WorkerComeToHisSpot.
        workInfo = new workerWatering[place.maxWorkers];
        for (int i = 0; i < workInfo.Length; i++) {
            workInfo[i] = new workerWatering();
            workInfo[i].baseNodeId = place.ExtraPoints[waterPoints[i]].idPoint;
            workInfo[i].state = workerWatering.wwStates.empty;
            workInfo[i].workerId = -1;
            workInfo[i].targNodeId = -1;
            workInfo[i].targGrapeId = -1;
            workInfo[i].myId = i;
            workInfo[i].callBackInt = WorkerComeToHisSpot;
        }

        workerInfoIdQueue = new List<int>();

        workersCome = 0;
        workersIn = 0;
        curWII = -1;

        checkForWaterTimer = checkTime;
        complete = false;
    }

    protected override void MyUpdate() {
        if (objState == TE.GameObjState.normal) {
            // The head of the queue is sent only when the water point is free;
            // SendWorkerToGetWater sets curWII, so later frames skip this until
            // ProcessMessGetWater clears it.
            if (!isGetWater && curWII == -1 && workerInfoIdQueue.Count > 0) {
                SendWorkerToGetWater(workerInfoIdQueue[0]);
            }
            
            // The timer resets to checkTime after each check, so idle slots are matched to grapes
            // about once per checkTime rather than every frame.
            checkForWaterTimer -= dMain.dt;
            if (checkForWaterTimer < 0) {
                checkForWaterTimer = checkTime;
                
                CheckFreeWorkersForNeedWater();
            }

            if (!complete && IsCheckForCompleteWatering()) {
                TaskMan.Instance.AddInfoTask(TaskMan.TaskType.reviveGrapes, 1);
                complete = true;
                while (workersIn > 0) CallBackGI(1, MiddleGI.btnMouseAction_t.clickDown, Vector3.zero);

                if (focus) {
                    G.GI.SetCallBack(null);
                    G.GI.SetMode(TE.GameObjType.none, TE.GameObjState.none);
                    focus = false;
                }
                selected.Hide();
            }
        } else if (objState == TE.GameObjState.process) {
            // The timer runs only after MyProcessMess has cleared waitForWorker, that is, after
            // all builders have arrived.
            if (!waitForWorker) {
                if (timer < repairTime) {
                    timer += dMain.dt;
                    // For example, with repairTime 10 and timer 4, progr is 0.4: the old sprite's
                    // alpha becomes 0.6 when hideOld is set, and the overlay's alpha becomes 0.4.
                    progr = timer / repairTime;
                    if (progr > 1.0f) progr = 1.0f;

                    SetProgress();

                    if (GameConst.hideOld) {
                        sprite.color = new Color(1, 1, 1, 1f - progr);
                    }
                    spriteOver.color = new Color(1, 1, 1, progr);

                    if (timer >= repairTime) {
                        Message.Add(Message.MessTypes.waterTowerRepairComplete);
                        // The builders are released, and workersCome returns to zero before the
                        // tower switches to watering mode.
                        place.LeaveWorker(true);
                        workersCome = 0;
                        objState = TE.GameObjState.normal;
                        progress.Hide();

                        sprite.color = new Color(1, 1, 1, 1);
                        sprite.spriteId = sprIdNormal;
                        spriteOver.renderer.enabled = false;

                        if (focus) SetGIMode();

                        animWater.renderer.enabled = true;
                        animWater.Play();
                        animWater2.renderer.enabled = true;
                        animWater2.Play();
                        animTap.renderer.enabled = true;
                        animTap.Play();
                        animBarrel.renderer.enabled = true;
                        animBarrel.Play();
                    }
                }
            }
        }

        if (focus) {
            if (objState == TE.GameObjState.broken) {
                G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(Repair);
            } else if (objState == TE.GameObjState.normal) {
                bool but1 = false;
                bool but2 = false;

                // Invite is enabled only while a slot is free and Invite resources are available;
                // release is enabled while at least one worker is in.
                if (workersIn < place.maxWorkers) {
                    but1 = GameRes.Instance.HaveResources(dRes.Invite);
                }
                if (workersIn > 0) but2 = true;

                G.GI.Buttons[0].Enable = but1;
                G.GI.Buttons[1].Enable = but2;
            }
        }
    }

    protected override void MyMouseEnter() {
    }

    protected override void MyMouseLeave() {
    }

    protected override void MyMouseHover() {
    }

    /// <summary>
    /// The click selects the tower only until watering is complete; it also clears the global click
    /// flag.
    /// </summary>
    protected override void MyMouseClickDown() {
        if (!complete) {
            if (!focus) {
                selected.Show();
                focus = true;
                SetGIMode();
            }
            dMain.isMouseClickDown = false;
        }
    }

    protected override void MyWayIsClear() {
        SetGIMode();
        actionIcon.HideIcon(false);
    }

    /// <summary>
    /// Handles builder arrivals. Each arrival counts toward place.NeedWorkers. The last one sets
    /// every builder in place.idList to the build animation, starts the timer, shows the overlay
    /// and hides the cancel button; earlier arrivals play wait.
    /// </summary>
    protected override void MyProcessMess(DMove worker, MessTypes mess) {
        switch (mess) {
            case MessTypes.workerCame:
                workersCome++;
                if (objState == TE.GameObjState.process) {
                    if (workersCome == place.NeedWorkers) {
                        for (int i = 0; i < place.idList.Length; i++) {
                            if (place.idList[i] != -1) {
                                G.Work.Workers[place.idList[i]].gnome.PlayAnim(TE.anim_t.build);
                                G.Work.Workers[place.idList[i]].SetFaceDir();
                            }
                        }
                        waitForWorker = false;
                        spriteOver.renderer.enabled = true;
                        if (focus) {
                            G.GI.Buttons[0].Visible = false;
                            G.GI.SetHintTextToEmpty();
                        }
                    } else {
                        worker.gnome.PlayAnim(TE.anim_t.wait);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Only changes the interface while focused. A completed tower is shown with state none. During
    /// repair, button 0 (cancel) is visible only while builders are still on the way.
    /// </summary>
    void SetGIMode() {
        if (focus) {
            G.GI.SetCallBack(CallBackGI);
            G.GI.SetObstacle(place.obstacleOnTheWay);
            if (!complete) {
                G.GI.SetMode(TE.GameObjType.waterTower, objState);

                if (objState == TE.GameObjState.normal) {
                    G.GI.SetWorkersInBuild(workersIn, place.maxWorkers);
                } else if (objState == TE.GameObjState.process) {
                    G.GI.IconSpriteId = 134;
                    G.GI.Buttons[0].Visible = waitForWorker;
                    if (waitForWorker) G.GI.Buttons[0].Enable = true;
                }
            } else {
                G.GI.SetMode(TE.GameObjType.waterTower, TE.GameObjState.none);
            }
        }
    }

    void SetProgress() {
        progress.SetProgress(progr);
        if (focus) {
            G.GI.SetProgress(progr);
        }
    }

    /// <summary>
    /// Linear search returning the first slot targeting grapeId, or -1.
    /// </summary>
    int GetWorkInfoIdByGrapeId(int grapeId) {
        for (int i = 0; i < workInfo.Length; i++) {
            if (workInfo[i].targGrapeId == grapeId) return i;
        }
        return -1;
    }

    /// <summary>
    /// Removes only the first occurrence of wii.
    /// </summary>
    void RemoveWorkerInfoIdFromQueue(int wii) {
        for (int i = 0; i < workerInfoIdQueue.Count; i++) {
            if (workerInfoIdQueue[i] == wii) {
                workerInfoIdQueue.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Marks the slot as current and sends its worker to ExtraPoints[0] with the getwater
    /// animation. His messages go to ProcessMessGetWater. MyUpdate ignores the returned SendWorker
    /// result.
    /// </summary>
    bool SendWorkerToGetWater(int wii) {
        curWII = wii;
        workInfo[wii].state = workerWatering.wwStates.goToGettingWater;
        return G.Work.SendWorker(G.Work.Workers[workInfo[wii].workerId], place.ExtraPoints[0].idPoint, TE.anim_t.getwater, TE.anim_t.bucketRunEmpty, ProcessMessGetWater);
    }

    /// <summary>
    /// Among grapes below state 3 that neither need water nor have a worker, picks the lowest
    /// state; the strict comparison keeps the earliest index on ties. Example: free grapes with
    /// states 2, 0, 1 give index 1. The chosen grape starts needing water after a random delay; -1
    /// means none qualified.
    /// </summary>
    int NeedWater() {
        int stat = 999;
        int id = -1;
        for (int i = 0; i < Grapes.Length; i++) {
            if ((!Grapes[i].needWater) && (Grapes[i].state < 3) && (!Grapes[i].hasWorker) && (Grapes[i].state < stat)) {
                stat = Grapes[i].state;
                id = i;
            }
        }
        if (id > -1) {
            Grapes[id].NeedWater(UnityEngine.Random.Range(minTime, maxTime));
            return id;
        }

        return -1;
    }

    void CheckFreeWorkersForNeedWater() {
        for (int i = 0; i < workInfo.Length; i++) {
            // Only slots idle at base and without a target are considered; marking hasWorker stops
            // another slot from picking the same grape, and a -1 result leaves the slot free for
            // the next check.
            if (workInfo[i].state == workerWatering.wwStates.stayAtBase && workInfo[i].targGrapeId == -1) {
                workInfo[i].targGrapeId = NeedWater();
                if (workInfo[i].targGrapeId > -1) {
                    workInfo[i].targNodeId = Grapes[workInfo[i].targGrapeId].Place.Point.idPoint;
                    Grapes[workInfo[i].targGrapeId].hasWorker = true;
                }
            }
        }
    }

    /// <summary>
    /// True only when every grape's state is at least 3; an empty Grapes array also gives true.
    /// </summary>
    bool IsCheckForCompleteWatering() {
        for (int i = 0; i < Grapes.Length; i++) {
            if (Grapes[i].state < 3) return false;
        }
        return true;
    }

    /// <summary>
    /// Reached through workerWatering.ProcessMess whenever a slot's worker arrives at his base,
    /// after an invite or after ReturnWorkerToSpot.
    /// </summary>
    void WorkerComeToHisSpot(int wii) {
        workInfo[wii].state = workerWatering.wwStates.stayAtBase;
    }

    /// <summary>
    /// Arrival at the water point (normal state only) marks the slot as getting water. someAction
    /// then sends the worker with a full bucket to his grape's node, passing the grape's
    /// ProcessMess as callback, and dequeues the slot to free the water point.
    /// </summary>
    void ProcessMessGetWater(DMove worker, MessTypes mess) {
        switch (mess) {
            case MessTypes.workerCame:
                if (objState == TE.GameObjState.normal) {
                    if (!isGetWater) {
                        if (curWII > -1) {
                            isGetWater = true;
                            workInfo[curWII].state = workerWatering.wwStates.getWater;
                        } else {
                            Debug.Log("curWII = -1!!!");
                        }
                    } else {
                        Debug.Log("worker come but isGetWater = true");
                    }
                }
                break;

            case MessTypes.someAction:
                if (curWII > -1) {
                    G.Work.SendWorker(G.Work.Workers[workInfo[curWII].workerId], workInfo[curWII].targNodeId, TE.anim_t.poliv, TE.anim_t.bucketRun, Grapes[workInfo[curWII].targGrapeId].ProcessMess);
                    workInfo[curWII].state = workerWatering.wwStates.goToGrape;
                    RemoveWorkerInfoIdFromQueue(curWII);
                    curWII = -1;
                    isGetWater = false;
                } else {
                    Debug.Log("curWII = -1 !!!");
                }
                break;
        }
    }

    /// <summary>
    /// Aborts the repair: refunds Repair, sends builders back and returns to the broken state with
    /// the interface refreshed.
    /// </summary>
    void CancelAction() {
        workersCome = 0;
        waitForWorker = false;
        objState = TE.GameObjState.broken;
        GameRes.Instance.AddResources(Repair);
        place.GoBackWorker(true);
        SetGIMode();
        progress.Hide();
    }

    void SetGIHintText(int btn) {
        if (objState == TE.GameObjState.broken) {
            if (btn == 0) {
                G.GI.SetHintText(btn);
            }
        } else if (objState == TE.GameObjState.normal) {
            if (btn == 0) {
                if (workersIn < place.maxWorkers) { 
                    G.GI.SetHintText(btn); 
                } else { 
                    // When all slots are full, a fixed Lang text replaces the invite hint.
                    G.GI.SetHintText(Lang.GetText(450));
                }
            } else if (btn == 1) {
                G.GI.SetHintText(btn);
            }
        } else if (objState == TE.GameObjState.process) {
            if (btn == 0 && waitForWorker) {
                G.GI.SetHintText(btn);
            }
        }
    }

    /// <summary>
    /// Interface callback: button 0 is the main action, button 1 releases a worker and 99 hides the
    /// panel; hovering button 0 shows its cost scroll.
    /// </summary>
    void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos) {
        if (mouseAction == MiddleGI.btnMouseAction_t.enter) {
            if (objState == TE.GameObjState.broken) {
                if (btn == 0) {
                    G.GI.scroll.ShowScroll(pos, Repair);
                }
            } else if (objState == TE.GameObjState.normal) {
                if (btn == 0) {
                    if (workersIn < place.maxWorkers) G.GI.scroll.ShowScroll(pos, dRes.Invite);
                }
            }
        }

        if (focus) SetGIHintText(btn);

        bool isClickDown = mouseAction == MiddleGI.btnMouseAction_t.clickDown;

        //hide
        if (btn == 99) {
            focus = false;
            selected.Hide();
            G.GI.SetWorkersInBuild(0, 0);
        } else {
            if (objState == TE.GameObjState.process) {
                if (btn == 0) {
                    if (isClickDown) {                        
                        CancelAction();
                    }
                }
            } else if (objState == TE.GameObjState.broken) {
                if (isClickDown) {
                    if (btn == 0) {
                        //restore
                        place.NeedWorkers = Repair[0].count;
                        place.pointsID = repairPoints;
                        // State changes and resources are spent only if place.SendWorker succeeds.
                        if (place.SendWorker(TE.anim_t.build, -1, null)) {
                            UnPauseGame();
                            objState = TE.GameObjState.process;
                            waitForWorker = true;
                            //отнимаем ресурсы
                            GameRes.Instance.UseResources(Repair);
                            timer = 0.0f;
                            progr = 0.0f;
                            progress.Show(134);
                            SetGIMode();
                            SetProgress();
                        }
                    }
                }
            } else if (objState == TE.GameObjState.normal) {
                if (isClickDown) {
                    if (btn == 0) {
                        if (workersIn < place.maxWorkers) {
                            //принимаем рабочего
                            place.NeedWorkers = 1;
                            place.pointsID = new int[1];

                            //узнаем, какой свободный точку можно присваивать
                            int freeID = -1; 
                            // The first empty entry in place.idList chooses which water point the
                            // new worker will stand at.
                            for (int i = 0; i < place.idList.Length; i++) {
                                if (place.idList[i] == -1) {
                                    freeID = i;
                                    break;
                                }
                            }

                            place.pointsID[0] = waterPoints[freeID];
                            // The new slot is workInfo[workersIn], and its ProcessMess is the
                            // callback, so arrival sets that slot to stayAtBase.
                            if (place.SendWorker(TE.anim_t.wait, -1, workInfo[workersIn].ProcessMess)) {
                                workInfo[workersIn].workerId = place.idList[workersIn];
                                workInfo[workersIn].state = workerWatering.wwStates.empty;
                                
                                workersIn++;

                                G.GI.SetWorkersInBuild(workersIn, place.maxWorkers);
                            }

                            if (workersIn >= place.maxWorkers) {
                                G.GI.scroll.Hide();
                            }
                        }
                    } else if (btn == 1) {
                        if (workersIn > 0) {
                            //отпускаем рабочего
                            place.GoBackWorker(false);
                            // Keeps workersCome from exceeding workersIn after the release.
                            if (workersCome == workersIn) workersCome--;
                            workersIn--;
                            
                            //привести в базовое состояние его info
                            workInfo[workersIn].workerId = -1;

                            // If the released worker was filling his bucket, the water point
                            // becomes free again.
                            if (workInfo[workersIn].state == workerWatering.wwStates.getWater) isGetWater = false;
                            workInfo[workersIn].state = workerWatering.wwStates.empty;

                            workInfo[workersIn].targNodeId = -1;
                            RemoveWorkerInfoIdFromQueue(workersIn);

                            // His grape no longer needs water and is unassigned, so another slot
                            // can pick it.
                            if (workInfo[workersIn].targGrapeId != -1) {
                                Grapes[workInfo[workersIn].targGrapeId].DontNeedWater();
                                Grapes[workInfo[workersIn].targGrapeId].hasWorker = false;
                                workInfo[workersIn].targGrapeId = -1;
                            }

                            if (workersIn == curWII) {
                                curWII = -1;
                            }
                        }
                        G.GI.SetWorkersInBuild(workersIn, place.maxWorkers);
                    }
                }
            }
        }
    }
}

/// <summary>
/// Per-slot record of one watering worker: his worker id, fixed base node, current target and place
/// in the watering cycle.
/// </summary>
[System.Serializable]
public class workerWatering {
    public enum wwStates
    {
        empty,
        stayAtBase,
        waitForGettingWater,
        goToGettingWater,
        getWater,
        goToGrape,
        wateringGrape,
        goToSpot,
    }

    /// <summary>
    /// Invoked with myId when the worker reports arrival; WaterTower sets it to
    /// WorkerComeToHisSpot.
    /// </summary>
    public Action<int> callBackInt;
    public wwStates state;
    public int workerId;
    public int baseNodeId;        //никогда не меняется!
    public int targNodeId;
    public int targGrapeId;
    public int myId;

    public workerWatering() {
    }

    /// <summary>
    /// Forwards only workerCame; other messages are ignored.
    /// </summary>
    public void ProcessMess(DMove worker, Base.MessTypes mess) {
        switch (mess) {
            case Base.MessTypes.workerCame:
                callBackInt(myId);
                break;
        }
    }
}
