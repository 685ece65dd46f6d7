/*
 * Runs a barrel or rum workshop where invited workers turn resources into dropped items while
 * resources last. Button 0 in CallBackGI sends a worker to place.Point in a goToPlace slot. On
 * arrival, WorkerComeToHisSpot counts him in workersIn and BeginWork starts the animations and
 * looping sound. While workersIn is above zero, MyUpdate checks resPerItem each frame. A shortage
 * sends working workers to their spots through WorkersGoOut, and restored stock brings them back
 * through WorkersGoIn. Every workTimers[workersIn] seconds one set of resources is spent and
 * getRes dropped; after needItems items all workers leave and the panel closes.
 */
using UnityEngine;
using System;

public class WorkWhileRes : Base {

    /// <summary>
    /// Chooses objType in MyStart, whether anim3 and anim4 are used, and which work sound loops.
    /// </summary>
    public enum wwrType
    {
        barrel,
        rum,
    }

    public wwrType type;

    /// <summary>
    /// Cost of one item; CheckNeededProduct looks only at the first two entries.
    /// </summary>
    public dRes[] resPerItem;
    public int needItems;

    /// <summary>
    /// Indexed by the number of arrived workers, so it needs place.maxWorkers + 1 entries; with {0,
    /// 10, 6}, two workers produce an item every 6 seconds.
    /// </summary>
    public float[] workTimers;
    public dRes[] getRes;

    public SelectedObj selected;
    public arcProgress progress;
    public NeedProduct needProd;

    public tk2dSpriteAnimator anim1, anim2, anim3, anim4;
    
    /// <summary>
    /// Workers that have reached the building at least once; a worker still walking in is not
    /// counted.
    /// </summary>
    int workersIn = 0;
    /// <summary>
    /// Workers invited, including those still walking; slots 0..acceptedWorkers-1 are in use.
    /// </summary>
    int acceptedWorkers;

    bool inProcess = false;

    int producedItems = 0;
    workWhileResState[] workInfo;

    public WorkWhileRes() {
    }

    protected override void MyStart() {
        if (type == wwrType.barrel) objType = TE.GameObjType.barrel;
        else if (type == wwrType.rum) objType = TE.GameObjType.rum;
        
        objState = TE.GameObjState.normal;

        workersIn = 0;
        acceptedWorkers = 0;
        inProcess = false;
        producedItems = 0;

        workInfo = new workWhileResState[place.maxWorkers];
        for (int i = 0; i < workInfo.Length; i++) {
            workInfo[i] = new workWhileResState();
            workInfo[i].myId = i;
            // Slot i's resting spot is ExtraPoints[i], where workers wait while resources are
            // missing.
            workInfo[i].baseNodeId = place.ExtraPoints[i].idPoint;
            workInfo[i].state = workWhileResState.states_t.empty;
            workInfo[i].workerId = -1;
            workInfo[i].callBackInt = WorkerComeToHisSpot;
        }

        // AnimComplete replays each clip while inProcess, so the animations loop during work.
        anim1.AnimationCompleted = AnimComplete;
        anim2.AnimationCompleted = AnimComplete;
        if (type == wwrType.rum) {
            anim3.AnimationCompleted = AnimComplete;
            anim4.AnimationCompleted = AnimComplete;
        }

        if (!IsWayClear) actionIcon.ShowIcon();
    }

    protected override void MyUpdate() {
        // Nothing runs until the first invited worker has arrived.
        if (workersIn > 0) {
            //проверка хватает ли ресурсов на 1 вещь
            bool resEnough = GameRes.Instance.HaveResources(resPerItem);
            
            if (inProcess) {
                //если ресурсов не хватает, то прекращаем работу
                if (!resEnough) {
                    WorkersGoOut();
                }
            } else {
                //проверяем чего не хватает для производства и отображаем иконку
                CheckNeededProduct();
            
                //если хватает, то начинаем работу
                if (resEnough) {
                    WorkersGoIn();
                }
            }

            if (inProcess) {
                timer += dMain.dt;
                // The interval depends on how many workers have arrived, so it changes as workers
                // arrive or leave.
                if (timer >= workTimers[workersIn]) {
                    timer = 0;

                    GameRes.Instance.UseResources(resPerItem);
                    // The drop appears 50 units below the building.
                    G.Drop.Drop(getRes, new Vector3(transf.position.x, transf.position.y - 50, 0), false);
                    producedItems++;

                    // After the last item all workers are released and button 99 is simulated to
                    // drop focus before the panel is reset.
                    if (producedItems >= needItems) {
                        LeaveWorker(true);

                        CallBackGI(99, MiddleGI.btnMouseAction_t.none, Vector3.zero);
                        G.GI.SetCallBack(null);
                        G.GI.SetMode(TE.GameObjType.none, TE.GameObjState.none);
                    }
                }
            }
        }

        if (focus) {
            if (objState == TE.GameObjState.normal) {
                bool but1 = false;
                bool but2 = false;

                if (acceptedWorkers < place.maxWorkers) {
                    but1 = GameRes.Instance.HaveResources(dRes.Invite);
                }
                if (acceptedWorkers > 0) but2 = true;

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
    /// Clicks select the building only until all needItems items are produced.
    /// </summary>
    protected override void MyMouseClickDown() {
        if (producedItems < needItems) {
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
    /// Workers here report to their slot's ProcessMess, so nothing is handled at the object level.
    /// </summary>
    protected override void MyProcessMess(DMove worker, MessTypes mess) {
    }

    void SetGIMode() {
        if (focus) {
            G.GI.SetCallBack(CallBackGI);
            G.GI.SetObstacle(place.obstacleOnTheWay);
            G.GI.SetMode(objType, objState);

            if (objState == TE.GameObjState.normal) {
                G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
            }
        }
    }

    /// <summary>
    /// Sends each worker resting at or heading to his spot back to place.Point. On arrival
    /// WorkerComeToHisSpot sets him working and calls BeginWork, which sets inProcess.
    /// </summary>
    void WorkersGoIn() {
        for (int i = 0; i < workInfo.Length; i++) {
            if (workInfo[i].state == workWhileResState.states_t.stayAtSpot || workInfo[i].state == workWhileResState.states_t.goToSpot) {
                G.Work.SendWorker(G.Work.Workers[workInfo[i].workerId], place.Point.idPoint, TE.anim_t.none, workInfo[i].ProcessMess);
                workInfo[i].state = workWhileResState.states_t.goToWork;
            }
        }
        needProd.Hide();
    }

    /// <summary>
    /// Stops production and sends working or incoming workers to their base nodes; their arrival
    /// sets stayAtSpot, and the missing-product icon is shown.
    /// </summary>
    void WorkersGoOut() {
        inProcess = false;
        for (int i = 0; i < workInfo.Length; i++) {
            if (workInfo[i].state == workWhileResState.states_t.working || workInfo[i].state == workWhileResState.states_t.goToWork) {
                G.Work.SendWorker(G.Work.Workers[workInfo[i].workerId], workInfo[i].baseNodeId, TE.anim_t.wait, workInfo[i].ProcessMess);
                workInfo[i].state = workWhileResState.states_t.goToSpot;
            }
        }

        CheckNeededProduct();
        if (audioSourceId > -1) {
            Effect.Instance.Stop(audioSourceId);
            audioSourceId = -1;
        }
    }

    /// <summary>
    /// First arrival (goToPlace) also counts the worker in workersIn. For example, two invites set
    /// acceptedWorkers to 2 at once, while workersIn goes to 1 and then 2 as each worker arrives.
    /// </summary>
    void WorkerComeToHisSpot(int wii) {
        if (workInfo[wii].state == workWhileResState.states_t.goToPlace) {
            workInfo[wii].state = workWhileResState.states_t.working;
            workersIn++;
            BeginWork();
        } else if (workInfo[wii].state == workWhileResState.states_t.goToWork) {
            workInfo[wii].state = workWhileResState.states_t.working;
            BeginWork();
        } else if (workInfo[wii].state == workWhileResState.states_t.goToSpot) {
            workInfo[wii].state = workWhileResState.states_t.stayAtSpot;
        }
    }

    /// <summary>
    /// Shows the first missing resource among the first two entries; if neither is missing, the
    /// DontUse value is what gets shown.
    /// </summary>
    void CheckNeededProduct() {
        dRes.ResType needProduct = dRes.ResType.DontUse;

        if (!GameRes.Instance.HaveRes(resPerItem[0])) {
            needProduct = resPerItem[0].type;
        } else if (resPerItem.Length > 1) {
            if (!GameRes.Instance.HaveRes(resPerItem[1])) needProduct = resPerItem[1].type;
        }

        needProd.Show(GameConst.GetSmallProdSi(needProduct));
    }

    /// <summary>
    /// Only the first worker to arrive while idle starts things: the animations run only if
    /// resources are available, and the sound loops until stopped.
    /// </summary>
    void BeginWork() {
        if (!inProcess) {
            inProcess = true;
            if (GameRes.Instance.HaveResources(resPerItem)) {
                anim1.Play();
                anim2.Play();
                if (type == wwrType.rum) {
                    anim3.Play();
                    anim4.Play();
                }
            }

            if (type == wwrType.barrel) {
                audioSourceId = Effect.Instance.Play(Effect.sn.barrelWork, true);
            } else if (type == wwrType.rum) {
                audioSourceId = Effect.Instance.Play(Effect.sn.rumWork, true);
            }
        }
    }

    void AnimComplete(tk2dSpriteAnimator sprAnim, tk2dSpriteAnimationClip clip) {
        if (inProcess) {
            sprAnim.Play();
        }
    }

    /// <summary>
    /// With all set, every worker is released and both counters drop to zero. Otherwise one worker
    /// goes, and workersIn drops only when every accepted worker has arrived. For example, with
    /// accepted 2 and in 1, workersIn stays 1 and accepted becomes 1. When workersIn reaches 0,
    /// production and sound stop.
    /// </summary>
    void LeaveWorker(bool all) {
        if (acceptedWorkers > 0) {
            place.GoBackWorker(all);
            if (all || acceptedWorkers == workersIn) {
                workersIn--;
                if (all) workersIn = 0;
                if (workersIn == 0) {
                    needProd.Hide();
                    inProcess = false;
                    if (audioSourceId > -1) {
                        Effect.Instance.Stop(audioSourceId);
                        audioSourceId = -1;
                    }
                }
            }
            acceptedWorkers--;
            
            if (all) acceptedWorkers = 0;
            else {
                // The freed slot is the last one in use, the index just below the old count.
                workInfo[acceptedWorkers].workerId = -1;
                workInfo[acceptedWorkers].state = workWhileResState.states_t.empty;
            }
        }
    }

    void SetGIHintText(int btn) {
        if (objState == TE.GameObjState.normal) {
            if (btn == 0) {
                if (acceptedWorkers < place.maxWorkers) {
                    G.GI.SetHintText(btn);
                } else {
                    G.GI.SetHintText(Lang.GetText(450));
                }
            } else if (btn == 1) {
                G.GI.SetHintText(btn);
            }
        }
    }

    void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos) {
        if (mouseAction == MiddleGI.btnMouseAction_t.enter) {
            if (objState == TE.GameObjState.normal) {
                if (btn == 0) {
                    if (acceptedWorkers < place.maxWorkers) G.GI.scroll.ShowScroll(pos, dRes.Invite);
                }
            }
        }

        // Unlike WaterTower, hint text is set without checking focus.
        SetGIHintText(btn);

        bool isClickDown = mouseAction == MiddleGI.btnMouseAction_t.clickDown;

        //hide
        if (btn == 99) {
            focus = false;
            selected.Hide();
            G.GI.SetWorkersInBuild(0, 0);
        } else {
            if (objState == TE.GameObjState.normal) {
                if (isClickDown) {
                    if (btn == 0) {
                        //принимаем рабочего
                        place.NeedWorkers = 1;
                        place.pointsID = new int[1];
                        // The point index equals the slot index, so slot n always uses point n.
                        place.pointsID[0] = acceptedWorkers;

                        // The worker goes straight to place.Point, and his arrival reaches
                        // WorkerComeToHisSpot through this slot's ProcessMess.
                        if (place.SendWorker(TE.anim_t.none, place.Point.idPoint, workInfo[acceptedWorkers].ProcessMess)) {
                            UnPauseGame();
                            
                            workInfo[acceptedWorkers].workerId = place.idList[acceptedWorkers];
                            workInfo[acceptedWorkers].state = workWhileResState.states_t.goToPlace;
                            acceptedWorkers++;

                            G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
                            
                            if (acceptedWorkers >= place.maxWorkers) {
                                G.GI.scroll.Hide();
                            }
                        }
                    } else if (btn == 1) {
                        //отпускаем рабочего
                        LeaveWorker(false);
                        G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
                    }
                }
            }
        }
    }
}

/// <summary>
/// Per-slot record of one workshop worker: his id, fixed resting node and where he is in the work
/// cycle.
/// </summary>
[System.Serializable]
public class workWhileResState {
    public enum states_t
    {
        empty,
        goToPlace,
        stayAtSpot,
        goToWork,
        working,
        goToSpot,
    }

    public Action<int> callBackInt;
    public states_t state;
    public int workerId;
    public int baseNodeId;        //никогда не меняется!
    public int myId;

    public workWhileResState() {
    }


    /// <summary>
    /// Forwards only workerCame to callBackInt with this slot's id.
    /// </summary>
    public void ProcessMess(DMove worker, Base.MessTypes mess) {
        switch (mess) {
            case Base.MessTypes.workerCame:
                callBackInt(myId);
                break;
        }
    }
}
