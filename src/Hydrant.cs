/*
 * Drives a broken hydrant through repair and then fire extinguishing. Clicking it opens the shared
 * G.GI panel; button 0 pays Repair and dispatches Repair[0].count workers, and MyProcessMess
 * counts their arrivals so the BuildProcess starts only when all have come. BuildProcess is given
 * OnBuildComplete as its callback, which switches to extinguishing; the fire's emission is then
 * driven toward zero until the shared timer reaches allTime and the hydrant turns normal. The
 * private state field tracks these phases, and MyUpdate reads it together with objState and
 * waitForWorker.
 */
using UnityEngine;
using CustomUtil;

public class Hydrant : Base 
{
    public dRes[] Repair;
    public float repairTime;
    public float extinguishTime;
    public int[] sprIdState;
    public SelectedObj selected;
    public arcProgress progress;
    public tk2dSprite spriteOver;
    public ParticleSystem psBuild;
    public ParticleSystem psWater;
    public ParticleSystem fog;
    public GameObject fireRoot;
    public PSController pscFire;

    private BuildProcess buildProc;

    private float progr;
    private float allTime;

    private int workersCome;

    // 0 - доставка рабочего, 1 - починка, 2 - тушение, 3 - снижение
    private int state;

    private ChangeValueF fireEmission;

    protected override void MyStart()
    {
        objType   = TE.GameObjType.hydrant;
        objState  = TE.GameObjState.broken;

        spriteOver.transform.position = new Vector3( transf.position.x, transf.position.y, transf.position.z - 0.5f );
        spriteOver.renderer.enabled = false;
        sprite.spriteId = sprIdState[0];
        timer = 0;

        state = 0;

        // One progress bar spans both phases. With repairTime 4 and extinguishTime 6, allTime is
        // 10, so five seconds of work show 0.5.
        allTime = repairTime + extinguishTime;
        pscFire = new PSController( fireRoot );
        // Emission starts at 1, and OnBuildComplete later sets the target to 0. The rate
        // 1/extinguishTime pairs that unit drop with the length of the extinguish phase, and each
        // step reaches the particles through SetFireEmission.
        fireEmission = new ChangeValueF( 1.0f / extinguishTime, SetFireEmission );
        fireEmission.Value = 1;

        selected.Hide();
        progress.Hide();

        place.pointsID = new int[3] { 0, 1, 2 };

        buildProc = new BuildProcess( sprite, spriteOver, repairTime, sprIdState, OnBuildComplete );
    }

    protected override void MyUpdate()
    {
        if ( objState == TE.GameObjState.process ) {
            if ( !waitForWorker ) {
                // Timer and bar advance only after every worker has arrived and only in the repair
                // and extinguish phases; states 0 and 3 leave them untouched.
                if ( state == 1 || state == 2 ) {
                    timer += dMain.dt;
                    progr = timer / allTime;
                    SetProgress();
                }

                // Работник на месте.
                if ( state == 1 ) {
                    buildProc.Update( dMain.dt );
                } else if ( state == 2 ) {
                    fireEmission.UpdateVal( dMain.dt );
                    // Completion is tested against the combined time, not extinguishTime alone,
                    // because the timer kept running through the repair phase.
                    if ( timer >= allTime ) {
                        objState = TE.GameObjState.normal;
                        place.LeaveWorker( true );
                        psWater.Stop();
                        pscFire.Stop();
                        state = 3;
                        progress.Hide();
                        selected.Hide();
                        if ( focus ) {
                            // Focus is released and the panel reset because a normal hydrant
                            // offers no action; MyMouseClickDown ignores normal hydrants from then
                            // on.
                            G.GI.SetCallBack( null );
                            G.GI.SetMode( TE.GameObjType.none, TE.GameObjState.none );
                            focus = false;
                        }
                        TaskMan.Instance.AddInfoTask( TaskMan.TaskType.extinguishFire, 1 );
                        // The achievement is credited only on the completion where the task
                        // counter reads exactly 3 after this increment.
                        if ( TaskMan.Instance.info[(int)TaskMan.TaskType.extinguishFire] == 3 ) {
                            Achieve.AddInfo( Achieve.Types.extinguishFire, 1 );
                        }
                    }
                }
            }
        }

        // Редактирование, обновление GUI.
        if ( focus && objState == TE.GameObjState.broken ) {
            G.GI.Buttons[0].Enable =  GameRes.Instance.HaveResources( Repair );
        }
    }

    protected override void MyMouseEnter() {}
    protected override void MyMouseLeave() {}
    protected override void MyMouseHover() {}

    protected override void MyMouseClickDown()
    {
        if ( objState == TE.GameObjState.broken || objState == TE.GameObjState.process ) {
            if ( !focus ) {
                selected.Show();
                focus = true;
                SetGIMode();
            }
            // Clearing the shared flag consumes the click, so later readers of
            // dMain.isMouseClickDown in the same frame see none.
            dMain.isMouseClickDown = false;
        }
    }

    protected override void MyWayIsClear()
    {
        SetGIMode();
    }

    protected override void MyProcessMess( DMove worker, MessTypes mess )
    {
        if ( mess == MessTypes.workerCame ) {
            workersCome++;
            // Arrivals are counted against the number dispatched. Earlier arrivals only play the
            // wait animation until the last one comes; then every assigned worker (idList entries
            // other than -1) starts building together.
            if ( workersCome == Repair[0].count ) {
                for ( int i = 0; i < place.idList.Length; i++ ) {
                    if ( place.idList[i] != -1 ) {
                        G.Work.Workers[place.idList[i]].gnome.PlayAnim( TE.anim_t.build );
                        G.Work.Workers[place.idList[i]].SetFaceDir();
                    }
                }
                waitForWorker = false;
                buildProc.Build();
                psBuild.Play();
                state = 1;
                if ( focus ) {
                    // Once work has begun, the cancel button is hidden, matching SetGIMode, which
                    // shows it only while waiting.
                    G.GI.Buttons[0].Visible = false;
                    G.GI.SetHintTextToEmpty();
                }
            } else {
                worker.gnome.PlayAnim( TE.anim_t.wait );
            }
        }
    }

    private void SetGIMode()
    {
        if ( !focus )
            return;
        G.GI.SetCallBack( CallBackGI );
        G.GI.SetObstacle( place.obstacleOnTheWay );
        G.GI.SetMode( objType, objState );
        if ( objState == TE.GameObjState.process ) {
            // Строится.
            G.GI.IconSpriteId = 134;
            // In process, button 0 is the cancel action and is offered only until the workers
            // arrive.
            G.GI.Buttons[0].Visible = ( waitForWorker == true );
            if ( waitForWorker )
                G.GI.Buttons[0].Enable = true;
        }
    }

    private void SetProgress()
    {
        progress.SetProgress( progr );
        if ( focus ) {
            G.GI.SetProgress( progr );
        }
    }

    private void SetGIHintText( int btn )
    {
        if ( objState == TE.GameObjState.broken ) {
            if ( btn == 0 ) {
                G.GI.SetHintText( btn );
            }
        } else if ( objState == TE.GameObjState.process ) {
            if ( btn == 0 && waitForWorker ) {
                G.GI.SetHintText( btn );
            }
        }
    }
    

    private void OnBuildComplete()
    {
        state = 2;
        psWater.Play();
        fog.Play();
        // Setting the target to 0 lets the UpdateVal calls in MyUpdate fade the fire over the
        // extinguish phase.
        fireEmission.Change( 0 );
        psBuild.Stop();
        for ( int i = 0; i < place.idList.Length; i++ ) {
            if ( place.idList[i] != -1 ) {
                G.Work.Workers[place.idList[i]].gnome.PlayAnim( TE.anim_t.firepost );
            }
        }
    }

    private void SetFireEmission( float val )
    {
        pscFire.EmissionRate = val;
    }

    private void CallBackGI( int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos )
    {
        // Проигрывание подсказки.
        if ( mouseAction == MiddleGI.btnMouseAction_t.enter ) {
            if ( objState == TE.GameObjState.broken ) {
                if ( btn == 0 ) {
                    // Вызов анимации прокрутки внутренностей.
                    G.GI.scroll.ShowScroll( pos, Repair );
                }
            }
        }
        
        SetGIHintText( btn );

        bool isClickDown = ( mouseAction == MiddleGI.btnMouseAction_t.clickDown );

        // Кнопка закрыть.
        if ( btn == 99 ) {
            // Button 99 only closes the panel; any work in progress keeps running.
            focus = false;
            selected.Hide();
        } else {
            // Отменить строительство
            if ( objState == TE.GameObjState.process ) {
                if ( btn == 0 ) {
                    if ( isClickDown ) {
                        // Cancelling refunds the full Repair cost and recalls the workers,
                        // returning to broken so the repair can be ordered again.
                        waitForWorker = false;
                        objState = TE.GameObjState.broken;
                        GameRes.Instance.AddResources( Repair );
                        place.GoBackWorker( true );
                        SetGIMode();
                        progress.Hide();
                    }
                }
            } else if ( objState == TE.GameObjState.broken ) {
                if ( btn == 0 ) {
                    if ( isClickDown ) {
                        // Отправить рабочего.
                        place.NeedWorkers = Repair[0].count;
                        // The worker count comes from the first Repair entry. If SendWorker
                        // returns false, nothing is paid and the state does not change.
                        if ( place.SendWorker( TE.anim_t.build ) ) {
                            // The arrival count restarts with each dispatch, so a count from an
                            // earlier cancelled attempt is not carried over.
                            workersCome = 0;
                            UnPauseGame();
                            objState = TE.GameObjState.process;
                            waitForWorker = true;
                            GameRes.Instance.UseResources( Repair );
                            progr = 0;
                            progress.Show( 151 );
                            SetGIMode();
                            SetProgress();
                        }
                    }
                }
            }
        }
    }
}
