/*
 * Takes a lamp or a fire object from broken to built, using a panel flow in which button 0 pays
 * Repair, sends workers and enters process, and button 0 again cancels with a refund. A lamp
 * finishes in MyUpdate once timer reaches repairTime, cross-fading spriteOver over the base
 * sprite. A fire skips that timing and finishes when its worker reports actionComplete.
 * ActionComplete is the finishing path for both: it unlocks linked objects, clears fog holes,
 * updates task counters and may start a short delay before a further task is credited.
 */
using UnityEngine;

public class Lamp : Base 
{
    private const int buildStates = 1;

    public enum lampType
    {
        lamp,
        fire,
    }

    public lampType lType;
    /// <summary>
    /// Set in the scene to start already built; MyStart then treats the object as finished and
    /// credits its task at once.
    /// </summary>
    public bool built = false;

    public Base[] links;    // for lamp.
    public FogHole[] holes; // for lamp
    public dRes[] Repair;
    public float repairTime;
    public bool setTaskFindAirship;
    public SelectedObj selected;
    public arcProgress progress;
    public tk2dSprite spriteOver;
    public ParticleSystem ps;

    private float progr;

    // 0 - начало, 1 - строится(обязат последнее)
    private int state;

    private float buildStateTimer;
    private float buildTimePerState;

    private float findAirshipAddToTaskTimer;

    /// <summary>
    /// Sprite ids for the two looks: GetSprId takes the last entry when built and the first
    /// otherwise, and dispatch and the overlay pick entries by index.
    /// </summary>
    private static readonly int[] si = new int[2] { 1, 0 };
    public int GetSprId()
    {
        if ( built ) {
            return si[si.Length - 1];
        } else {
            return si[0];
        }
    }

    protected override void MyStart()
    {
        // Построена
        if ( built ) {
            objState = TE.GameObjState.normal;
            // Prebuilt objects count toward the same task counters that ActionComplete increments,
            // so the totals include them.
            TaskMan.Instance.AddInfoTask( lType == lampType.fire ? TaskMan.TaskType.lightFire : TaskMan.TaskType.buildAllLamp, 1 );
        } else {
            objState = TE.GameObjState.broken;
        }

        // A negative value means no airship countdown is pending; MyUpdate counts down only
        // positive values.
        findAirshipAddToTaskTimer = -1;
        // With buildStates 1, the whole repair is one state, so the per-state time equals
        // repairTime and the cross-fade spans the full repair.
        buildTimePerState = repairTime / buildStates;

        sprite.spriteId = GetSprId();

        spriteOver.transform.position = new Vector3( transf.position.x, transf.position.y, transf.position.z - 0.5f );
        spriteOver.renderer.enabled = false;

        selected.Hide();
        progress.Hide();
        for ( int i = 0; i < holes.Length; i++ ) {
            // Fog holes are enabled from the start only when the object is already built.
            holes[i].Enable = built;
        }

        if ( lType == lampType.lamp ) {
            objType = TE.GameObjType.lamp;
            if ( built == false ) {
                // An unbuilt lamp locks its linked objects until ActionComplete makes them
                // clickable again.
                for ( int i = 0; i < links.Length; i++ ) {
                    links[i].Clickable = false;
                }
            }
        } else if ( lType == lampType.fire ) {
            objType = TE.GameObjType.fire;
        }
    }

    protected override void MyUpdate()
    {
        if ( findAirshipAddToTaskTimer > 0 ) {
            findAirshipAddToTaskTimer -= dMain.dt;
            // Credits findAirship once, on the frame the two-second delay set in ActionComplete
            // runs out.
            if ( findAirshipAddToTaskTimer <= 0 ) {
                TaskMan.Instance.AddInfoTask( TaskMan.TaskType.findAirship, 1 );
            }
        }
        // Делает.
        if ( objState == TE.GameObjState.process ) {
            // A fire has no timed build and waits for the actionComplete message instead. This
            // return comes after the airship countdown, so that countdown still runs for a fire.
            if ( objType == TE.GameObjType.fire ) { return; }
            if ( waitForWorker == false ) {
                if ( timer < repairTime ) {
                    // Текущие секунды производства
                    timer += dMain.dt;
                    progr = timer / repairTime;
                    if ( progr > 1 ) progr = 1;
                    SetProgress();

                    // Обновление спрайтов.
                    buildStateTimer += dMain.dt;
                    if ( buildStateTimer >= buildTimePerState ) {
                        buildStateTimer -= buildTimePerState;
                        state++;
                        if ( state < si.Length - 1 ) {
                            sprite.spriteId = si[state];
                            spriteOver.spriteId = si[state + 1];
                        }
                    }

                    // Overlay opacity follows progress through the state, clamped to 0-1, so with
                    // repairTime 6, three seconds in gives 0.5. The base sprite fades inversely
                    // only if GameConst.hideOld is set.
                    float spriteAlpha = buildStateTimer / buildTimePerState;
                    if ( spriteAlpha > 1 ) {
                        spriteAlpha = 1;
                    } else if ( spriteAlpha < 0 ) {
                        spriteAlpha = 0;
                    }
                    if ( GameConst.hideOld ) {
                        sprite.color = new Color( 1, 1, 1, 1 - spriteAlpha );
                    }
                    spriteOver.color = new Color( 1, 1, 1, spriteAlpha );

                    // Сброс состояния если завершено.
                    if ( timer >= repairTime ) {
                        // Runs on the same frame the timer reaches repairTime; objState then
                        // becomes normal, which ends further timed updates.
                        ActionComplete();
                    }
                }
            }
        }

        // Редактирование, обновление GUI.
        if ( focus ) {
            if ( objState == TE.GameObjState.broken ) {
                G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources( Repair );
            }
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
            // Any arrival starts the work; arrivals are not counted against NeedWorkers here.
            waitForWorker = false;

            // The overlay takes the built sprite id at zero alpha; MyUpdate then raises its alpha
            // with progress.
            spriteOver.renderer.enabled = true;
            spriteOver.spriteId = si[1];
            spriteOver.color = new Color( 1, 1, 1, 0 );

            if ( objType == TE.GameObjType.fire ) {
                ps.Play();
            }

            // If the panel is open, the cancel button disappears as soon as work starts.
            if ( focus ) {
                G.GI.Buttons[0].Visible = false;
                G.GI.SetHintTextToEmpty();
            }
        } else if ( mess == MessTypes.actionComplete ) {
            // Only a fire finishes through this message; a lamp finishes on its timer.
            if ( objType == TE.GameObjType.fire ) {
                ActionComplete();
            }
        }
    }

    void SetGIMode()
    {
        if ( !focus ) return;
        G.GI.SetCallBack( CallBackGI );
        G.GI.SetObstacle( place.obstacleOnTheWay );
        G.GI.SetMode( objType, objState );
        if ( objState == TE.GameObjState.process ) {
            // Строится
            G.GI.IconSpriteId = 134;
            G.GI.Buttons[0].Visible = ( waitForWorker == true );
            if ( waitForWorker )
                G.GI.Buttons[0].Enable = true;
        }
    }

    void SetProgress()
    {
        progress.SetProgress( progr );
        if ( focus ) {
            G.GI.SetProgress( progr );
        }
    }

    void SetGIHintText( int btn )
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

    void ActionComplete()
    {
        place.LeaveWorker( true );
        objState = TE.GameObjState.normal;
        progress.Hide();
        selected.Hide();
        built = true;
        // Restores the full opacity that the hideOld fade may have lowered, before switching to
        // the built sprite.
        sprite.color = new Color( 1, 1, 1, 1 );
        sprite.spriteId = GetSprId();
        spriteOver.renderer.enabled = false;
        if ( objType == TE.GameObjType.lamp ) {
            for ( int i = 0; i < links.Length; i++ ) {
                links[i].Clickable = true;
            }
        }
        for ( int i = 0; i < holes.Length; i++ ) {
            holes[i].ClearFog();
        }
        
        if ( objType == TE.GameObjType.lamp ) {
            TaskMan.Instance.AddInfoTask( TaskMan.TaskType.buildAllLamp, 1 );
        } else if ( objType == TE.GameObjType.fire ) {
            TaskMan.Instance.AddInfoTask( TaskMan.TaskType.lightFire, 1 );
        }

        if ( setTaskFindAirship ) {
            // The task is credited two seconds later by MyUpdate, while the achievement is added
            // immediately.
            findAirshipAddToTaskTimer = 2;
            Achieve.AddInfo( Achieve.Types.findAirship, 1 );
        }
        
        if ( focus ) {
            G.GI.SetCallBack( null );
            G.GI.SetMode( TE.GameObjType.none, TE.GameObjState.none );
            focus = false;
        }
    }

    void CallBackGI( int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos )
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
            focus = false;
            selected.Hide();
        } else {
            // Отменить строительство
            if ( objState == TE.GameObjState.process ) {
                // Cancelling refunds Repair in full and recalls the workers, leaving the object
                // broken so it can be ordered again.
                if ( btn == 0 ) {
                    if ( isClickDown ) {
                        waitForWorker = false;
                        objState = TE.GameObjState.broken;
                        GameRes.Instance.AddResources( Repair );
                        place.GoBackWorker( true );
                        SetGIMode();
                        progress.Hide();

                        // Puts back the unbuilt sprite, because dispatch switched it to si[1].
                        sprite.spriteId = si[0];
                    }
                }
            } else if ( objState == TE.GameObjState.broken ) {
                if ( btn == 0 ) {
                    if ( isClickDown ) {
                        // Отправить рабочего.
                        place.NeedWorkers = Repair[0].count;
                        // A fire worker uses the openchest animation, and a fire shows no progress
                        // bar because it has no timed build.
                        TE.anim_t workerAnim = TE.anim_t.build;
                        if ( objType == TE.GameObjType.fire ) 
                            workerAnim = TE.anim_t.openchest;

                        if ( place.SendWorker( workerAnim ) ) {
                            UnPauseGame();
                            objState = TE.GameObjState.process;
                            waitForWorker = true;
                            GameRes.Instance.UseResources( Repair );
                            timer = 0;
                            progr = 0;
                            if ( objType == TE.GameObjType.lamp ) 
                                progress.Show( 134 );
                            SetGIMode();
                            SetProgress();

                            // Starting state at 1 and the state timer at 0 lines the cross-fade up
                            // with the freshly zeroed timer.
                            state = 1;
                            buildStateTimer = 0;
                            sprite.spriteId = si[state];
                        }
                    }
                }
            }
        }
    }
}
