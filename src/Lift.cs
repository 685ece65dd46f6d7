/*
 * Handles a broken lift that workers repair. While the path to it is blocked, an action icon is
 * shown; MyWayIsClear hides it and refreshes the panel. Button 0 pays Repair and sends workers,
 * and once they arrive a timed repair runs while spriteOver fades out. On completion the lift
 * becomes normal, stops its particles and credits the restoreLift task and the repairLift
 * achievement, while button 0 during the repair cancels it with a full refund.
 */
using UnityEngine;

public class Lift : Base 
{
    public float speed;
    public float distance;
    public dRes[] Repair;
    public float repairTime;
    public tk2dSprite spriteOver;
    public SelectedObj selected;
    public arcProgress progress;
    public ParticleSystem ps;
    public tk2dSpriteAnimator wheel;
    public tk2dSpriteAnimator cabin;
    public tk2dSpriteAnimator doors;
    public MeshRenderer roof;

    private float progr;

    protected override void MyStart()
    {
        objState = TE.GameObjState.broken;
        objType = TE.GameObjType.lift;
        // IsWayClear is checked at start so that a blocked lift shows its icon from the first
        // frame.
        if ( IsWayClear == false ) {
            actionIcon.ShowIcon();
        }

        cabin.AnimationCompleted = AnimCompleteDoors;
    }

    protected override void MyUpdate()
    {
        // Делает.
        if ( objState == TE.GameObjState.process ) { 
            // And waitForWorker == false.
            if ( waitForWorker == false ) {
                // Work advances only after a worker has arrived, and the timer < repairTime guard
                // stops it once the repair is complete.
                if ( timer < repairTime ) {
                    // Текущие секунды производства
                    timer += dMain.dt;
                    progr = timer / repairTime;
                    if ( progr > 1 ) progr = 1;
                    SetProgress();
                    // The overlay fades as the repair advances: with repairTime 8, two seconds in
                    // gives progress 0.25 and alpha 0.75.
                    spriteOver.color = new Color( 1, 1, 1, 1 - progr );

                    // Сброс состояния если завершено.
                    if ( timer >= repairTime ) {
                        place.LeaveWorker( true );
                        progress.Hide();
                        selected.Hide();
                        if ( focus ) {
                            G.GI.SetCallBack( null );
                            G.GI.SetMode( TE.GameObjType.none, TE.GameObjState.none );
                            focus = false;
                        }
                        objState = TE.GameObjState.normal;
                        spriteOver.renderer.enabled = false;
                        // ps may be left unassigned, so each use of it is null-checked.
                        if ( ps != null ) {
                            ps.Stop();
                        }
                        Effect.Instance.Play( Effect.sn.buildingFinish );
                        // Сброс локального таймера
                        timer = 0;

                        TaskMan.Instance.AddInfoTask( TaskMan.TaskType.restoreLift, 1 );
                        Achieve.AddInfo( Achieve.Types.repairLift, 1 );
                    }
                }
            }
        }
        
        // Редактирование, обновление GUI.
        if ( focus ) {
            if ( objState == TE.GameObjState.broken ) {
                G.GI.Buttons[0].Enable =  GameRes.Instance.HaveResources( Repair );
            }
        }
    }

    protected override void MyMouseEnter() {}
    protected override void MyMouseLeave() {}
    protected override void MyMouseHover() {}

    protected override void MyMouseClickDown()
    {
        // Any state other than normal opens the panel, so both broken and in-process lifts can be
        // selected.
        if ( objState != TE.GameObjState.normal ) {
            if ( !focus ) {
                selected.Show();
                focus = true;
                SetGIMode();
            }
            // Consumes the click, so later readers of the shared flag in this frame see none.
            dMain.isMouseClickDown = false;
        }
    }

    protected override void MyWayIsClear()
    {
        SetGIMode();
        actionIcon.HideIcon( false );
    }

    protected override void MyProcessMess( DMove worker, MessTypes mess )
    {
        if ( mess == MessTypes.workerCame ) {
            // Строится.
            if ( objState == TE.GameObjState.process ) {
                // Arrivals are ignored unless a repair is in process, for example after a cancel;
                // the first arrival starts the timer.
                waitForWorker = false;

                if ( focus ) {
                    G.GI.Buttons[0].Visible = false;
                    G.GI.SetHintTextToEmpty();
                }
                if ( ps != null ) {
                    ps.Play();
                }
            }
        }
    }

    void SetGIMode()
    {
        // Only the focused object drives the shared G.GI panel, so this does nothing without
        // focus.
        if ( !focus ) return;
        G.GI.SetCallBack( CallBackGI );
        G.GI.SetObstacle( place.obstacleOnTheWay );
        G.GI.SetMode( objType, objState );
        if ( objState == TE.GameObjState.process ) {
            // Строится.
            G.GI.IconSpriteId = 134;
            // In process, button 0 is the cancel action and is offered only while the workers are
            // still on their way.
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

    void AnimCompleteDoors( tk2dSpriteAnimator sprAnim, tk2dSpriteAnimationClip clip ) {
    }


    void SetGIHintText( int btn )
    {
        if ( objState == TE.GameObjState.broken ) {
            // Hints for button 0 appear while broken, and in process only while the cancel button
            // is offered.
            if ( btn == 0 ) {
                G.GI.SetHintText( btn );
            }
        } else if ( objState == TE.GameObjState.process ) {
            if ( btn == 0 && waitForWorker ) {
                G.GI.SetHintText( btn );
            }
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
            // Closing only drops focus; a repair in progress keeps running.
            focus = false;
            selected.Hide();
        } else {
            // Отменить строительство
            if ( objState == TE.GameObjState.process ) {
                if ( btn == 0 ) {
                    if ( isClickDown ) {
                        // Cancelling refunds Repair in full, recalls the workers and returns to
                        // broken; timer is reset on the next dispatch rather than here.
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
                        // The number of workers needed comes from the first Repair entry, and five
                        // point indices are set before dispatch. If SendWorker fails, nothing is
                        // paid and the lift stays broken.
                        place.pointsID = new int[5] { 0, 1, 2, 3, 4 };
                        if ( place.SendWorker( TE.anim_t.build ) ) {
                            UnPauseGame();
                            objState = TE.GameObjState.process;
                            waitForWorker = true;
                            GameRes.Instance.UseResources( Repair );
                            timer = 0;
                            progr = 0;
                            progress.Show( 134 );
                            SetGIMode();
                            SetProgress();
                        }
                    }
                }
            }
        }
    }
}
