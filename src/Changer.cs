/*
 * Trades resources at a selected object. Button 0 pays need, switches to process and sends
 * need[0].count workers to talk. After changeTime seconds of work, the object drops receive below
 * itself and returns to normal, ready to trade again. Cancelling during process refunds need and
 * recalls the workers. Work starts on the first workerCame message, with no count of arrivals.
 */
using UnityEngine;
public class Changer : Base
{
    /// <summary>
    /// Paid on start and refunded on cancel; need[0].count is the worker count.
    /// </summary>
    public dRes[]      need;
    /// <summary>
    /// Dropped on completion; receive[0] also sets the icon and the count shown on the panel.
    /// </summary>
    public dRes[]      receive;
    public float       changeTime;
    public SelectedObj selected;
    public arcProgress progress;

    private tk2dSpriteAnimator       anim;
    private float      progr;
    private int        iconSprId;

    protected override void MyStart()
    {
        objState = TE.GameObjState.normal;
        objType = TE.GameObjType.troll;
        anim = GetComponent<tk2dSpriteAnimator>();
        iconSprId = 0;
        // The icon comes from the first receive type; any type not listed here leaves 0.
        if (receive[0].type == dRes.ResType.Gold)
        {
            iconSprId = 56;
        }
        else if (receive[0].type == dRes.ResType.Wood)
        {
            iconSprId = 135;
        }
        else if (receive[0].type == dRes.ResType.Food)
        {
            iconSprId = 136;
        }
        else if (receive[0].type == dRes.ResType.Stone)
        {
            iconSprId = 57;
        }
    }

    protected override void MyUpdate()
    {
        // Ticks only after a worker has arrived; timer < changeTime stops the tick at the end.
        if (objState == TE.GameObjState.process && !waitForWorker && timer < changeTime)
        {
            timer += dMain.dt;
            // For example, changeTime 4 and timer 1 give progr 0.25.
            progr = timer / changeTime;

            if (progr > 1) progr = 1;

            SetProgress();

            if (timer >= changeTime)
            {
                place.LeaveWorker(true);
                objState = TE.GameObjState.normal;
                progress.Hide();
                SetGIMode();
                // The state is normal before SetGIMode runs, so the panel returns to its trade
                // view; the drop lands 20 units below the object at z 0.
                G.Drop.Drop(receive, new Vector3(transf.position.x, transf.position.y - 20, 0), false);
                if (audioSourceId != -1)
                {
                    Effect.Instance.Stop(audioSourceId);
                    audioSourceId = -1;
                }
                anim.Play("idle");
            }
        }

        //Check resources for the button.
        if (focus)
        {
            // In process, button 0 stays enabled so the cancel can still be clicked.
            if (objState == TE.GameObjState.normal)
            {
                G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(need);
            }
            else if (objState == TE.GameObjState.process)
            {
                G.GI.Buttons[0].Enable = true;
            }
        }
    }

    protected override void MyMouseEnter(){}

    protected override void MyMouseLeave(){}

    protected override void MyMouseHover(){}

    protected override void MyMouseClickDown()
    {
        if (objState == TE.GameObjState.normal || objState == TE.GameObjState.process)
        {
            if (!focus) //Select.
            {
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

    protected override void MyProcessMess(DMove worker, Base.MessTypes mess)
    {
        if (mess == MessTypes.workerCame)
        {
            // The timer starts on the first arrival, and the talk sound loops until completion
            // stops it.
            waitForWorker = false;
            audioSourceId = Effect.Instance.Play(Effect.sn.talk, true);
            anim.Play("talk");
            if (focus)
            {
                G.GI.Buttons[0].Visible = false;
                G.GI.SetHintTextToEmpty();
            }
        }
    }

    /// <summary>
    /// Acts only while focused; button 0 is visible in process only while waiting for workers.
    /// </summary>
    private void SetGIMode()
    {
        if (focus)
        {
            G.GI.SetCallBack(CallBackGI);
            G.GI.SetObstacle(place.obstacleOnTheWay);
            G.GI.SetMode(objType, objState);
            G.GI.SetChangeCount(receive[0].count);
            if (objState == TE.GameObjState.process)
            {
                G.GI.IconSpriteId = iconSprId;
                G.GI.Buttons[0].Visible = waitForWorker == true;
                if (waitForWorker)
                {
                    G.GI.Buttons[0].Enable = true;
                }
            }
        }
    }

    private void SetProgress()
    {
        progress.SetProgress(progr);
        if (focus)
        {
            G.GI.SetProgress(progr);
        }
    }

    /// <summary>
    /// Button 0 always gets its hint in normal, and in process only while waiting.
    /// </summary>
    private void SetGIHintText(int btn)
    {
        if (objState == TE.GameObjState.normal)
        {
            if (btn == 0)
            {
                G.GI.SetHintText(btn);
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

    private void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos)
    {
        if (mouseAction == MiddleGI.btnMouseAction_t.enter && objState == TE.GameObjState.normal && btn == 0)
        {
            G.GI.scroll.ShowScroll(pos, need);
        }
        SetGIHintText(btn);

        var clickdown = mouseAction == MiddleGI.btnMouseAction_t.clickDown;
        // 99 deselects; button 0 trades in normal, or cancels in process.
        if (btn == 99) //Button unselect.
        {
            focus = false;
            selected.Hide();
        }
        else if (objState == TE.GameObjState.process)
        {
            if (btn == 0 && clickdown) //Send back.
            {
                waitForWorker = false;
                objState = TE.GameObjState.normal;
                GameRes.Instance.AddResources(need);
                place.GoBackWorker(true);
                SetGIMode();
                progress.Hide();
            }
        }
        else if (objState == TE.GameObjState.normal && clickdown && btn == 0)
        {
            UnPauseGame();
            // Pays need and switches to process before sending workers; the timer and progress
            // restart at 0.
            objState = TE.GameObjState.process;
            waitForWorker = true;
            GameRes.Instance.UseResources(need);
            place.NeedWorkers = need[0].count;
            place.SendWorker(TE.anim_t.talk);
            timer = 0;
            progr = 0;
            progress.Show(iconSprId);

            SetGIMode();
            SetProgress();
        }
    }
}
