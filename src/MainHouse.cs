/*
 * Hires workers at the main house. Its own Update detects clicks on the sprite, runs the hire
 * timer, and keeps the hire button in step with the worker limit and the current price, which is
 * halved when TaskMan reports a bank. CallBackGI picks the price into needed, charges it when
 * button 0 starts a hire, and refunds that same amount if the hire is cancelled. When the timer
 * reaches hireTime, one worker is added and the house returns to normal.
 */
using UnityEngine;

public class MainHouse : Base 
{
	public dRes[] WorkerCost;
	public float hireTime;
    public SelectedObj selected;
    public arcProgress progress;
    public MeshRenderer snowRend;
    public PopupProduct prod;

    private dRes[] BankWorkerCost; 

    private float progr;

    private dRes[] needed;
    bool prevHaveBank = false; 

    protected override void MyStart()
    {
        objType = TE.GameObjType.mainHouse;
        objState = TE.GameObjState.normal;
        progress.Hide();

        // Cоздание мессива ресов с учетом комиссии банка.
        BankWorkerCost = new dRes[WorkerCost.Length];
        for ( int i = 0; i < WorkerCost.Length; i++ ) {
            BankWorkerCost[i] = new dRes();
            BankWorkerCost[i].type = WorkerCost[i].type;
            // Integer division rounds down, so an odd cost such as 5 becomes 2 and a cost of 1
            // becomes 0.
            BankWorkerCost[i].count = WorkerCost[i].count / 2;
        }

        snowRend.enabled = LevelInfo.Instance.IsSnowLevel;

    }

    /// <summary>
    /// Clicks are tested here directly against the sprite, and the shared flag is cleared to
    /// consume the click.
    /// </summary>
    void Update()
    {
        // Делает.
        if ( dMain.isMouseClickDown && dMain.TestMouseOn( sprite ) ) {
            if ( !focus ) {
                // Selection is announced through Message, paired with mainHouseUnSelect when the
                // panel is closed.
                Message.Add( Message.MessTypes.mainHouseSelect );
                selected.Show();
                focus = true;
                SetGIMode();
            }
            dMain.isMouseClickDown = false;
        }

        // Делает.
        if ( objState == TE.GameObjState.process ) {
            // The timer < hireTime guard together with the switch to normal ensures one worker per
            // hire.
            if ( timer < hireTime ) {
                // Текущие секунды производства
                timer += dMain.dt;
                progr = timer / hireTime;
                if ( progr > 1 ) progr = 1;
                SetProgress();
                // Сброс состояния если завершено.
                if ( timer >= hireTime ) {
                    prod.Show( dRes.ResType.Worker, 1 );
                    G.Work.AddWorker();
                    G.Work.UpdateWorkersInfo();
                    Achieve.AddInfo( Achieve.Types.worker, 1 );
                    Achieve.SetInfo( Achieve.Types.noHireWorker, 0 );
                    objState = TE.GameObjState.normal;
                    progress.Hide();
                    SetGIMode();
                }
            }
        }

        // Редактирование, обновление GUI.
        if ( focus ) {
            // The button stays disabled at the worker cap regardless of resources; otherwise it
            // checks the bank-adjusted price.
            if ( objState == TE.GameObjState.normal ) {
                // Обновление GUI
                if ( G.Work.CanAddWorker() ) {
                    // Проверка хватает ли ресурсов на создание.
                    if ( TaskMan.Instance.HaveBank ) {
                        // При наличии банка, цена 
                        // уменьшается вдвое. 
                        G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources( BankWorkerCost );
                    } else {
                        G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources( WorkerCost );
                    }
                } else {
                    // Максимум рабочих.
                    G.GI.Buttons[0].Enable = false;
                }

                bool hvBnk = TaskMan.Instance.HaveBank;
                // prevHaveBank is updated only while focused and normal, so a bank gained or lost
                // in the meantime refreshes the price scroll on the next such frame, and only when
                // button 0 is selected.
                if ( prevHaveBank != hvBnk ) {
                    if ( G.GI.SelectedButton == 0 ) {
                        if ( hvBnk ) {
                            Debug.Log( "Update bank changing" );
                            G.GI.scroll.ShowScroll( Vector3.zero, BankWorkerCost );
                        } else {
                            Debug.Log( "Update bank changing" );
                            G.GI.scroll.ShowScroll( Vector3.zero, WorkerCost );
                        }
                    }
                }
                prevHaveBank = hvBnk;
            }
        }
    }

    void SetGIMode()
    {
        if ( !focus ) return;
        G.GI.SetCallBack( CallBackGI );
        G.GI.SetObstacle( TE.ObstacleTypes.none );
        G.GI.SetMode( objType, objState );
        // In process, button 0 acts as cancel, so it is always enabled.
        if ( objState == TE.GameObjState.process ) {
            // Производит. Надо только закрыть.
            G.GI.Buttons[0].Enable = true;
            G.GI.IconSpriteId = 139;
        }
        // Если состояние normal, то включаем кнопки - логика в update.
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
        if ( objState == TE.GameObjState.normal ) {
            if ( btn == 0 ) {
                // At the worker cap, the usual hint is replaced by a fixed text from Lang.
                if ( G.Work.CanAddWorker() ) {
                    G.GI.SetHintText( btn );
                } else {
                    G.GI.SetHintText( Lang.GetText( 451 ) );
                }
            }
        } else if ( objState == TE.GameObjState.process ) {
            if ( btn == 0 ) {
                G.GI.SetHintText( btn );
            }
        }
    }

    public void CallBackGI( int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos )
    {
        // A hire under way keeps the price paid, for its refund.
        if ( objState != TE.GameObjState.process ) {
            if ( TaskMan.Instance.HaveBank ) {
                needed = BankWorkerCost;
            } else {
                needed = WorkerCost;
            }
        }

        // Проигрывание подсказки.
        if ( mouseAction == MiddleGI.btnMouseAction_t.enter &&
             objState == TE.GameObjState.normal &&
             btn == 0 && G.Work.CanAddWorker() ) {
            // The cost scroll appears only when a hire is possible; at the worker cap none is
            // shown.
            G.GI.scroll.ShowScroll( pos, needed );
        }
        
        SetGIHintText( btn );

        bool isClickDown = ( mouseAction == MiddleGI.btnMouseAction_t.clickDown );

        // Кнопка закрыть.
        if ( btn == 99 ) {
            // Closing keeps any hire running; only focus and the highlight are dropped.
            focus = false;
            selected.Hide();
            Message.Add( Message.MessTypes.mainHouseUnSelect );
        } else if ( objState == TE.GameObjState.process ) {
            // Прервать работу.
            if ( btn == 0 ) {
                if ( isClickDown ) {
                    // Cancelling drops the hire together with its progress, and no worker is
                    // added.
                    GameRes.Instance.AddResources( needed );
                    objState = TE.GameObjState.normal;
                    progress.Hide();
                    SetGIMode();
                }
            }
        } else if ( objState == TE.GameObjState.normal && isClickDown && btn == 0 && G.Work.CanAddWorker() ) {
            // A hire starts only from normal with room for another worker; CanAddWorker is checked
            // again here even though the button state already reflects it.
            Message.Add( Message.MessTypes.hireWorker );
            UnPauseGame();
            // needed was chosen at the top of this call, so the charge uses the price in effect at
            // the moment of the click.
            GameRes.Instance.UseResources( needed );
            objState = TE.GameObjState.process;
            timer = 0;
            progr = 0;
            progress.Show( 139 );
            SetGIMode();
            SetProgress();
        }
    }
}
