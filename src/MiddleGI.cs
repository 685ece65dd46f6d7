/*
 * Drives the lower in-game panel: a row of sprite buttons, a hint line and status labels that
 * change with the clicked game object. SetMode maps an object type and state to a SprModes value
 * through the info table and fills in the object's picture, name and description. SetSprMode then
 * lays out the buttons from the MidMode table and shows or hides the labels for that mode. Buttons
 * report mouse events to ProcessButtonMouseAction, which tracks one selected button and forwards
 * events to the callback set with SetCallBack. Start must build both tables before the first
 * SetMode call, and Update closes the panel on a click with mouse y above 140.
 */
using System;
using UnityEngine;

/// <summary>
/// Awake stores this instance in G.GI, and all panel state lives in this one instance.
/// </summary>
public class MiddleGI : MonoBehaviour
{
    /// <summary>
    /// btn is the button index and pos the pointer position passed on from the button. Button 99
    /// with Vector3.zero is sent by SetCallBack and Update as a close signal.
    /// </summary>
    public delegate void ButtonMouseAction(int btn, btnMouseAction_t mouseAction, Vector3 pos);

    /// <summary>
    /// This class never sends none or clickUp. hover is sent after every event handled while a
    /// button stays selected.
    /// </summary>
    public enum btnMouseAction_t
    {
        none,
        enter,
        leave,
        clickDown,
        clickUp,
        hover
    }

    // Поддержка разных режимов для выпадающей панели
    public enum SprModes
    {
        /// <summary>
        /// first is -1 so that none is 0 and every later value doubles as its MidMode index. last
        /// gives the array length.
        /// </summary>
        first = -1,
        none,
        Process,
        Hireworker,
        HouseBuilding,
        Repair, // Ремонт
        RepairDestroy,
        UnfreezeDestroy,
        UpgradeDestroy,
        House1234,
        Building1234,
        OnlyDestroy,
        Bonus12Destroy,
        ExchangeWoodDestroy,
        ExchangeFoodDestroy,
        InviteLeave,
        InviteLeaveMany,
        Agreement,
        Change,
        Totem,
        Hydrant,
        Explode,
        MakeTNT,
        last
    }
	/// <summary>
	/// Set only by SetSprMode. SetProgress reads it to ignore progress updates outside Process.
	/// </summary>
	private SprModes CurMode;
    /// <summary>
    /// Replaced in Start by InitMidMode, so values set in the inspector do not survive. It is
    /// indexed by (int)SprModes.
    /// </summary>
    public MidMode_t[] MidMode;
    /// <summary>
    /// Fixed pool reused by every mode. SetSprMode writes indices 0 to 4 directly, so the array
    /// needs at least five entries. Entries past the current mode's button count are hidden.
    /// </summary>
    public Button[] Buttons;
    /// <summary>
    /// Filled by SetWorkersInBuild: cur must not exceed this length, and max must not exceed
    /// addWorkerBg's length.
    /// </summary>
    public tk2dSprite[] addWorker;
    public tk2dSprite[] addWorkerBg;
    /// <summary>
    /// Exchange count labels. Only the first three are toggled by SetSprMode, while
    /// SetExchangeReceaveInfo writes one per input element.
    /// </summary>
    public tk2dTextMesh[] TxtMesh;
    public tk2dTextMesh changeCount;
    public Scroll scroll;
    public dProgress progress;
    public tk2dSprite progrGearBg;
    public tk2dSprite imageInfo;
    public tk2dSprite updefBg;
    public tk2dSprite houseStarSpr;
    public tk2dSprite houseShieldSpr;
    public tk2dSprite icon;
    public tk2dTextMesh hintTxt;
    public tk2dTextMesh buildNameTxt;
    public tk2dTextMesh buildDescTxt;
    public tk2dTextMesh taskTitleTxt;
    public tk2dTextMesh levelNameTxt;
    public tk2dTextMesh noWayTxt;
    public tk2dTextMesh noResInMineTxt; 
    public tk2dTextMesh mineBalanceTxt; 
    public tk2dTextMesh noTotemForPlaceTxt;
    public tk2dTextMesh timerRentaTxt;
    public tk2dTextMesh eventTimerTxt;
    public Transform taskBg;
    public dGuiSimpleButton menuBtn;
    public CurveMove topPart;
    public CurveMove bottomPart;
    public CurveMove eventsPart;
    public EndLevelStar[] stars;
    // Установка позиции фона под задачами
    public void SetTaskBgPos(int nTask)
    {
        // Any count other than 2, 3 or 4, including 0 or 1, keeps the default position. Each extra
        // task moves the background down 16 or 17 units and slightly left, for example 46 to 30 to
        // 13 to -4.
        Vector3 pos = new Vector3(04, 46, 0);
		if(nTask == 2) pos = new Vector3(03, 30, 0);
		else if(nTask == 3) pos = new Vector3(01, 13, 0);
		else if(nTask == 4) pos = new Vector3(00, -4, 0);
		taskBg.localPosition = pos;
    }
	#region static param for general gui
	public void ShowGUI()
	{
		// The slide-in plays only while topPart.Up is below 1, so later calls do nothing. The
		// bottom and events parts follow the top part's check; eventsPart may be null.
		if(topPart.Up < 1) 
		{
			topPart.Play();
			bottomPart.Play();
			if(eventsPart != null)
				eventsPart.Play();
		}
	}
    public int SelectedButton
    {
        get
        {
            // -1 when no button is selected.
            return selectedBtn;
        }
    }
	public float RentaTimer
	{
		// The cast truncates toward zero, so 4.9 shows as 4 and -0.5 as 0.
		set {timerRentaTxt.text = ((int)value).ToString();}
	}
	#endregion
	
    /// <summary>
    /// Read only when SetSprMode enters House1234 or Building1234. Changing them later has no
    /// effect until the next mode switch.
    /// </summary>
    public bool lockHouse1;
    public bool lockHouse2;
    public bool lockHouse3;
    public bool lockHouse4;
    public bool lockSawmill;
    public bool lockMarket;
    public bool lockBank;
    public bool lockLab;

    [HideInInspector]
    public bool mineNoRes;//false; //Признак отсутствия ресурсов в шахте
    [HideInInspector]
    public bool haveTotemForPlace;//false; //Признак наличия тотема для размещения на нем домика

    public int IconSpriteId
    {
        // Write-only. The icon is visible only in Process mode.
        set {icon.spriteId = value;}
    }
            // Установить теккст для подсказки из текущего текста
    public void SetHintText(string customText)
    {
        hintTxt.text = customText;
    }
    // Установить теккст для подсказки в зависимости от состояния кнопки
    public void SetHintText(int btn)
    {
        // Lock wins over enable state, so a locked button shows its hiLock text even when enabled.
        // The method reads curMidMode, so btn must be inside the current mode's button list.
        if (Buttons[btn].Locked)
        {
            SetHintText(Lang.GetText(curMidMode.btns[btn].btn.hiLock));
        }
        else
        {
            if (Buttons[btn].Enable)
            {
                SetHintText(Lang.GetText(curMidMode.btns[btn].btn.hiEnable));
            }
            else
            {
                SetHintText(Lang.GetText(curMidMode.btns[btn].btn.hiDisable));
            }
        }
    }
    // Установить пустой теккст для подсказки
    public void SetHintTextToEmpty()
    {
        // Skips the write when the text is already empty.
        if (hintTxt.text != string.Empty)
        {
            SetHintText(string.Empty);
        }
    }
    
    /// <summary>
    /// Set by MouseEnter and cleared by MouseLeave and every SetSprMode call.
    /// </summary>
    private int selectedBtn;
    /// <summary>
    /// Per-object table indexed by (int)TE.GameObjType and built in InitializeObjectInfo. Types
    /// without an entry there stay null.
    /// </summary>
    private objectInfo[] info;
    /// <summary>
    /// Set by the first click handled in a frame and cleared at the end of Update.
    /// </summary>
    private bool isClickInCurrentFrame;
    private MidMode_t curMidMode;
	/// <summary>
	/// Receives all button events. SetCallBack sends the previous receiver a close call when it is
	/// replaced.
	/// </summary>
	private ButtonMouseAction callBackBtn;
    /// <summary>
    /// Any value other than none hides all buttons, the exchange and change counts and the worker
    /// background slots.
    /// </summary>
    private TE.ObstacleTypes obstacle;

    // Установка препятствия для того, чтобы запретить дейтствие
    public void SetObstacle(TE.ObstacleTypes obs)
    {
        // Uses text 500, the same text Start puts in noWayTxt.
        SetObstacle(obs, 500);
    }
    public void SetObstacle(TE.ObstacleTypes obs,int txtId)
    {
        // этот код выполняется даже если obs = TE.ObstacleTypes.none (при закрытии уровня, например)
        obstacle = obs;
        if (obstacle == TE.ObstacleTypes.none)
        {
            // Only the label is hidden here. Buttons return only on the next SetMode or SetSprMode
            // call.
            noWayTxt.renderer.enabled = false;
        }
        else
        {
            // obstacle is already stored at this point, so the SetMode call below reaches
            // SetSprMode with cantBuildLab true and every button hidden.
            noWayTxt.renderer.enabled = true;
            noWayTxt.text = Lang.GetText(txtId);
            //закрывать текущий режим панельки
            SetMode(TE.GameObjType.none, TE.GameObjState.none);
        }
    }
    // Установка числа рабочих в домике и максимально возможного
    public void SetWorkersInBuild(int cur, int max)
    {
        // With an obstacle, the filled worker icons stay but every empty background slot is
        // hidden.
        if (obstacle != TE.ObstacleTypes.none)
        {
            max = 0; // при затоплении домик с рабочим не может работать
        }
        // Each array takes two passes: the first slots on, the rest off. Example: cur 1, max 3
        // with four slots shows icon 0 and backgrounds 0 to 2, and hides icons 1 to 3 and
        // background 3.
        int i = 0;
        while (i < cur)
        {
            addWorker[i++].renderer.enabled = true; ;
        }
        while (i < addWorker.Length)
        {
            addWorker[i++].renderer.enabled = false; ;
        }
        i = 0;
        while (i < max)
        {
            addWorkerBg[i++].renderer.enabled = true; ;
        }
        while (i < addWorkerBg.Length)
        {
            addWorkerBg[i++].renderer.enabled = false; ;
        }
    }
    /// <summary>
    /// Call after SetMode, because SetSprMode unlocks buttons 0 to 4 in UpgradeDestroy and would
    /// undo these locks. The description uses format text 253 with produce and bonus. SetMode
    /// leaves the description untouched for houses, so it is set here. A false flag hides its
    /// sprite but leaves that button's lock as it was.
    /// </summary>
    public void ShowHouseInfo(int produce,int bonus, bool hasUpgrade, bool hasDefense)
    {
        updefBg.renderer.enabled = true;
        buildDescTxt.text = Lang.GetTextWithFormat(253, produce, bonus);
        if (hasUpgrade)
        {
            houseStarSpr.renderer.enabled = true;
            Buttons[0].LockedSpriteId = 33; //star
            Buttons[0].Locked = true;
        }
        else
        {
            houseStarSpr.renderer.enabled = false;
        }
        if (hasDefense)
        {
            houseShieldSpr.renderer.enabled = true;
            Buttons[1].LockedSpriteId = 33; //shield
            Buttons[1].Locked = true;
        }
        else
        {
            houseShieldSpr.renderer.enabled = false;
        }
    }
    /// <summary>
    /// Restores sprite 32 and unlocks buttons 0 and 1, reversing both locks ShowHouseInfo may have
    /// set.
    /// </summary>
    public void HideHouseInfo()
    {
        updefBg.renderer.enabled = false;
        houseStarSpr.renderer.enabled = false;
        Buttons[0].LockedSpriteId = 32; //star
        Buttons[0].Locked = false;
        houseShieldSpr.renderer.enabled = false;
        Buttons[1].LockedSpriteId = 32; //shield
        Buttons[1].Locked = false;
    }
    // Установка прогресса строительства в текущей панели
    public void SetProgress(float progr)
    {
        // Ignored outside Process, so late progress updates cannot touch another mode's panel.
        if (CurMode == SprModes.Process)
        {
            progress.Progress = progr;
        }
    }
    // Установка количества ресурсоа в режиме обмена
    public void SetExchangeReceaveInfo(int[] exchCnt)
    {
        // exchCnt must not be longer than TxtMesh. Only the first three labels are made visible by
        // SetSprMode.
        for (int i = 0; i < exchCnt.Length; i++)
        {
            TxtMesh[i].text = exchCnt[i].ToString();
        }
    }
    // Установка количества ресурсоа в режиме обмена
    public void SetChangeCount(int cnt)
    {
        changeCount.text = cnt.ToString();
    }

    // Установка фарезов при клике мышью на любой объект типа dGui..., а также кнопки в домике и панели снизу
    // Если что-то меняется в самом дому, то это выполняет другая процедура SetMode
    public void SetSprMode(SprModes mode)
    {
        // Clears what the previous mode showed before the new layout is built.
        scroll.Hide();
        SetHintTextToEmpty();// надо, если что-то на дом кликнули, а сама панель не закрывается, но при этом виден текст
        // Forgets the selection, so ProcessButtonMouseAction waits for a fresh enter before it
        // sends leave, click or hover.
        selectedBtn = -1;
		CurMode = mode;

        // The exchange counts show only in the two Exchange modes and only with no obstacle.
        for (int k = 0; k < 3; k++) { TxtMesh[k].renderer.enabled = (CurMode == SprModes.ExchangeFoodDestroy || CurMode == SprModes.ExchangeWoodDestroy) && obstacle == TE.ObstacleTypes.none; }
        changeCount.renderer.enabled = (CurMode == SprModes.Change) && obstacle == TE.ObstacleTypes.none;
        // The totem rule applies only to house sites on floating-islands levels.
        bool isHouseBuild = mode == SprModes.HouseBuilding && LevelInfo.Instance.season == LevelInfo.seasonType.floatingIslands;
        // True with any obstacle, an empty mine, or a floating-islands house site without a totem.
        // It removes every button below, whatever the mode.
        bool cantBuildLab = obstacle != TE.ObstacleTypes.none || mineNoRes || (isHouseBuild && !haveTotemForPlace);
        noResInMineTxt.renderer.enabled = mineNoRes;
        // The mine balance shows only in InviteLeave, and only when nothing blocks the buttons.
        mineBalanceTxt.renderer.enabled = !cantBuildLab && CurMode == SprModes.InviteLeave;
        noTotemForPlaceTxt.renderer.enabled = isHouseBuild && !haveTotemForPlace && obstacle == TE.ObstacleTypes.none;
        // mode must lie from none up to the value before last. Those are exactly the slots
        // InitMidMode fills.
        curMidMode = MidMode[(int)CurMode];

        // progress
        progrGearBg.renderer.enabled = CurMode == SprModes.Process;
        // The gear background, progress bar and icon appear together only in Process.
        progress.Visible = CurMode == SprModes.Process;
        icon.renderer.enabled = CurMode == SprModes.Process;
        
        // House / Building lock 4 houses and building
        if (CurMode == SprModes.House1234)
        {
            // Each of the four house buttons takes its own lock flag. Button 4 keeps whatever lock
            // it had before.
            Buttons[0].Locked = lockHouse1;
            Buttons[1].Locked = lockHouse2;
            Buttons[2].Locked = lockHouse3;
            Buttons[3].Locked = lockHouse4;
        }
        else if (CurMode == SprModes.Building1234)
        {
            // Same slots as the house branch, filled from the building lock flags.
            Buttons[0].Locked = lockSawmill;
            Buttons[1].Locked = lockMarket;
            Buttons[2].Locked = lockBank;
            Buttons[3].Locked = lockLab;
        }
        else
        {
            // если не домика и не планки с зданиями, то все кнопки разлочиваем
            Buttons[0].Locked = false;
            // Button 4 is unlocked only in this branch. The two branches above leave it as it was.
            Buttons[1].Locked = false;
            Buttons[2].Locked = false;
            Buttons[3].Locked = false;            
            Buttons[4].Locked = false;            
        }
        // set buttons by curMode
        int i = 0;
        // i is shared with the hiding loop below. When cantBuildLab is true, i stays 0 and every
        // button is hidden.
        if (!cantBuildLab)
        {
            while (i < curMidMode.btns.Length)
            {
                // Hide upgrade and repair for lvl 1 and 2
                if (LevelInfo.Instance.level == 1 || LevelInfo.Instance.level == 2)
                {
                    // On levels 1 and 2, the first two UpgradeDestroy buttons are hidden but keep
                    // their slots. The remaining button still uses its own layout entry and
                    // position.
                    if (CurMode == SprModes.UpgradeDestroy)
                    {
                        if (i == 0 || i == 1)
                        {
                            Buttons[i].Visible = false;
                            ++i;
                            continue;
                        }
                    }
                }
                // Reset comes before the new position and sprite are applied, so state from the
                // previous mode is cleared first.
                Buttons[i].Reset();// guiButton will call OnButtonOver(false) all the same 1 - 4 times
                Buttons[i].Visible = true;
                // The position and sprite come from the current mode's layout entry at the same
                // index. Button i always shows layout entry i.
                Buttons[i].Position = curMidMode.btns[i].pos;
                Buttons[i].SpriteId = curMidMode.btns[i].btn.spriteId;
                ++i;
            }
        }
        // Hides every pool entry past the mode's button count. Example: RepairDestroy fills 2, so
        // entries 2 onward are hidden.
        while (i < Buttons.Length)
        {
            Buttons[i].Visible = false;
            ++i;
        }
    }
    // used for close scroll and show Gui in every level
    public void SetCallBack(ButtonMouseAction callBackCl)
    {
        // Registering the same callback again sends nothing. Switching to another callback or to
        // null first sends the old one button 99 clickDown so it can close its scroll. In Start
        // the stored callback is still unset, so nothing is sent.
        if (callBackBtn != null && callBackCl != callBackBtn)
        {
            // close scroll for exchange or change
            callBackBtn(99, btnMouseAction_t.clickDown, Vector3.zero);
        }
        callBackBtn = callBackCl;
    }

    // Установка режима фарезов для строительства и ремонта dGui...
    public void SetMode(TE.GameObjType type, TE.GameObjState state)
    {
        // Any state not handled below leaves mode as none and closes the buttons.
        SprModes mode = SprModes.none;
        if (state == TE.GameObjState.broken)
        {
            // A broken object uses its broken entry. Houses 1 to 4 in winter get UnfreezeDestroy
            // instead of their RepairDestroy entry.
            mode = info[(int)type].broken;
            if (type >= TE.GameObjType.house1 && type <= TE.GameObjType.house4 && LevelInfo.Instance.season == LevelInfo.seasonType.winter)
            {
                mode = SprModes.UnfreezeDestroy;
            }
        }
        else if (state == TE.GameObjState.normal)
        {
            // A normal object uses its normal entry. none there means the object opens no buttons.
            mode = info[(int)type].normal;
        }
        else if (state == TE.GameObjState.process)
        {
            // Every type under construction shares the Process layout.
            mode = SprModes.Process;
        }
        else if (state == TE.GameObjState.none)
        {
            mode = SprModes.none;
        }

        // Type first skips the picture, name and description update. Type none still shows its own
        // entry's picture and name, so closing the panel displays that entry.
        if (type != TE.GameObjType.first)
        {
            // set objside panel always accept if clicked on house
            imageInfo.spriteId = info[(int)type].si;
            buildNameTxt.text = info[(int)type].name;
            if (!(type >= TE.GameObjType.house1 && type <= TE.GameObjType.house4))
            {
                // show for all except houses, only name
                buildDescTxt.text = info[(int)type].description;
            }
        }
        SetSprMode(mode);
    }
    /// <summary>
    /// With nothing selected, only enter matters. With a selection, leave counts only for the
    /// selected button, enter on another button swaps the selection, and clickDown counts only on
    /// the selected button. clickUp and hover from buttons are otherwise ignored.
    /// </summary>
    private void ProcessButtonMouseAction(int btn, btnMouseAction_t mouseAction, Vector3 pos)
    {
        if (selectedBtn == -1)
        { // no selected button
            if (mouseAction == btnMouseAction_t.enter)
            {
                MouseEnter(btn, pos);
            }
        }
        else
        { // selectedBtn != -1
            if (mouseAction == btnMouseAction_t.leave)
            { // mouse leave selected button
                if(selectedBtn == btn){
                    MouseLeave(btn, pos);
                }
            }
            else if (mouseAction == btnMouseAction_t.enter)
            { // mouse enter in other button
                if (selectedBtn != btn)
                {
                    MouseLeave(selectedBtn, pos);
                    MouseEnter(btn, pos);
                }
            }
            else if (mouseAction == btnMouseAction_t.clickDown)
            { // mouse clickDown on selected button
                if(selectedBtn == btn){
                    MouseClick(btn, pos);
                }
            }
            // After handling, a still-selected button gets a hover. A leave ends with no hover,
            // while a swap from button 1 to 2 sends leave 1, enter 2, then hover 2.
            if (selectedBtn != -1)
            {
                callBackBtn(selectedBtn, btnMouseAction_t.hover, pos);
            }
        }
    }
    /// <summary>
    /// The callback sees the enter before selectedBtn changes, then the activation sound plays.
    /// </summary>
    private void MouseEnter(int btn, Vector3 pos)
    {
        Debug.Log("mouse Enter: " + btn);
        callBackBtn(btn, btnMouseAction_t.enter, pos);
        selectedBtn = btn;
        Effect.Instance.Play(Effect.sn.buttonActivate);
    }
    /// <summary>
    /// Besides notifying the callback, this clears the hint and hides the scroll the selection may
    /// have opened.
    /// </summary>
    private void MouseLeave(int btn, Vector3 pos)
    {
        Debug.Log("mouse Leave: " + btn);
        callBackBtn(btn, btnMouseAction_t.leave, pos);
        selectedBtn = -1;
        SetHintTextToEmpty();
        scroll.Hide();
    }
    /// <summary>
    /// Only the first click per frame passes. Update clears the flag, so stacked sprites under one
    /// click fire once.
    /// </summary>
    private void MouseClick(int btn, Vector3 pos)
    {
        if (!isClickInCurrentFrame)
        { // чтобы клик сработал только первый среди спрайтов, стоящих друг за другом
            isClickInCurrentFrame = true;
            Debug.Log("mouse Click: " + btn);    
            callBackBtn(btn, btnMouseAction_t.clickDown, pos);
            Effect.Instance.Play(Effect.sn.buttonClick);
        }
    }
	// Use this for initialization
	void Awake()
	{
	    // Runs before any Start in the scene, so other objects can use G.GI from their own Start.
	    G.GI = this; // static object to easily access this class w/o search
	}
    void Start()
	{
        // The obstacle must be none before SetMode below, or the panel would open with every
        // button hidden.
        obstacle = TE.ObstacleTypes.none;
        hintTxt.renderer.enabled = true;
        // Default blocking text. SetObstacle rewrites it when it shows the label.
        noWayTxt.text = Lang.GetText(500);
        noWayTxt.renderer.enabled = false;
        noResInMineTxt.renderer.enabled = false;
        mineBalanceTxt.renderer.enabled = false;
        noTotemForPlaceTxt.text = Lang.GetText(504);
        noTotemForPlaceTxt.renderer.enabled = false;

        menuBtn.Text = Lang.GetText(16);
        // The menu button pauses the game only while gameProcess is active. See OnGameMenuClick.
        menuBtn.OnMouseUp = OnGameMenuClick;
        menuBtn.Visible = true;
        taskTitleTxt.text = Lang.GetText(24);
        int level = LevelInfo.Instance.level;
        // Joins text 26 filled with the level number and the level's own text, whose id is 1500
        // plus the level. Level 3 reads text 1503.
        levelNameTxt.text = Lang.GetTextWithNum(26, level) + ". " + Lang.GetText(1500 + level);
        mineNoRes = false;
        haveTotemForPlace = false;
        isClickInCurrentFrame = false;
        // Both tables must exist before the SetMode call below, which reads info and MidMode.
        InitializeObjectInfo();
        InitMidMode();
        selectedBtn = -1;
        G.GI.SetCallBack(null); // not show scroll in each level min and foundation for ex.
        SetMode(TE.GameObjType.none, TE.GameObjState.none);
        // Each button gets its pool index as its id and reports every mouse event to
        // ProcessButtonMouseAction.
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].id = i;
            Buttons[i].mouseActionCallBack = ProcessButtonMouseAction;
        }
	}
	
    // Update is called once per frame
	void Update()
	{
        // The menu button is updated only during gameProcess, so it ignores input while paused or
        // in other states.
        if (dMain.Instance.state == dMain.gameState.gameProcess)
        {
            menuBtn.MyUpdate();
        }
        // A click with mouse y above 140 closes the panel. The previous receiver is told to close,
        // the callback is cleared, the panel is reset to none and the obstacle label is hidden.
        if (dMain.isMouseClickDown && dMain.mousePos.y > 140)
        {
			if(callBackBtn != null) callBackBtn(99, btnMouseAction_t.clickDown, Vector3.zero);
			G.GI.SetCallBack(null);
            SetMode(TE.GameObjType.none, TE.GameObjState.none);
            SetObstacle(TE.ObstacleTypes.none);
        }
        // Cleared after this frame's checks, so MouseClick accepts the first click of the next
        // frame.
        isClickInCurrentFrame = false;
	}
    /// <summary>
    /// Ignored outside gameProcess, so the menu button cannot toggle the pause in other states.
    /// </summary>
    void OnGameMenuClick()
    {
        if (dMain.Instance.state == dMain.gameState.gameProcess)
        {
            dMain.Instance.SwitchInGamePause();
        }
    }

    #region Initialization
    //************************ Инициализация
    //********************************************************************************
    private void InitializeObjectInfo()
    {
        // Each entry holds a sprite id, Lang texts for name and description, the mode when broken
        // and the mode when normal. SprModes.none in a mode slot means that state opens no
        // buttons.
        info = new objectInfo[(int)TE.GameObjType.last];
        info[(int)TE.GameObjType.none] = new objectInfo(108, Lang.GetText(200), Lang.GetText(250), SprModes.none, SprModes.none);
        info[(int)TE.GameObjType.mainHouse] = new objectInfo(122, Lang.GetText(201), Lang.GetText(251), SprModes.none, SprModes.Hireworker);
        info[(int)TE.GameObjType.place] = new objectInfo(66, Lang.GetText(202), Lang.GetText(252), SprModes.none, SprModes.HouseBuilding);
        info[(int)TE.GameObjType.house1] = new objectInfo(101, Lang.GetText(203), Lang.GetText(253), SprModes.RepairDestroy, SprModes.UpgradeDestroy);
        info[(int)TE.GameObjType.house2] = new objectInfo(95, Lang.GetText(204), Lang.GetText(254), SprModes.RepairDestroy, SprModes.UpgradeDestroy);
        info[(int)TE.GameObjType.house3] = new objectInfo(97, Lang.GetText(205), Lang.GetText(255), SprModes.RepairDestroy, SprModes.UpgradeDestroy);
        info[(int)TE.GameObjType.house4] = new objectInfo(102, Lang.GetText(206), Lang.GetText(256), SprModes.RepairDestroy, SprModes.UpgradeDestroy);
        info[(int)TE.GameObjType.sawmill] = new objectInfo(110, Lang.GetText(207), Lang.GetText(257), SprModes.RepairDestroy, SprModes.ExchangeWoodDestroy);
        info[(int)TE.GameObjType.market] = new objectInfo(98, Lang.GetText(208), Lang.GetText(258), SprModes.RepairDestroy, SprModes.ExchangeFoodDestroy);
        info[(int)TE.GameObjType.bank] = new objectInfo(117, Lang.GetText(209), Lang.GetText(259), SprModes.RepairDestroy, SprModes.OnlyDestroy);
        info[(int)TE.GameObjType.lab] = new objectInfo(120, Lang.GetText(210), Lang.GetText(260), SprModes.RepairDestroy, SprModes.Bonus12Destroy);
        info[(int)TE.GameObjType.fruitfarm] = new objectInfo(107, Lang.GetText(211), Lang.GetText(261), SprModes.Repair, SprModes.InviteLeave);
        info[(int)TE.GameObjType.goldMine] = new objectInfo(113, Lang.GetText(212), Lang.GetText(262), SprModes.Repair, SprModes.InviteLeave);
        info[(int)TE.GameObjType.foresterHouse] = new objectInfo(121, Lang.GetText(222), Lang.GetText(272), SprModes.Repair, SprModes.InviteLeave);
        info[(int)TE.GameObjType.bridge] = new objectInfo(111, Lang.GetText(213), Lang.GetText(263), SprModes.Repair, SprModes.none);
        info[(int)TE.GameObjType.rails] = new objectInfo(106, Lang.GetText(217), Lang.GetText(267), SprModes.Repair, SprModes.none);
        info[(int)TE.GameObjType.trainBuild] = new objectInfo(123, Lang.GetText(218), Lang.GetText(268), SprModes.Repair, SprModes.none);
        info[(int)TE.GameObjType.gendalf] = new objectInfo(128, Lang.GetText(223), Lang.GetText(273), SprModes.Agreement, SprModes.none);
        info[(int)TE.GameObjType.plant] = new objectInfo(112, Lang.GetText(224), Lang.GetText(274), SprModes.Agreement, SprModes.none);
        info[(int)TE.GameObjType.yeti] = new objectInfo(115, Lang.GetText(230), Lang.GetText(280), SprModes.Agreement, SprModes.none);
        info[(int)TE.GameObjType.robot] = new objectInfo(126, Lang.GetText(234), Lang.GetText(284), SprModes.Agreement, SprModes.none);
        info[(int)TE.GameObjType.mermaid] = new objectInfo(130, Lang.GetText(238), Lang.GetText(288), SprModes.Agreement, SprModes.none);
        info[(int)TE.GameObjType.powerStation] = new objectInfo(94, Lang.GetText(220), Lang.GetText(270), SprModes.Repair, SprModes.none);
        info[(int)TE.GameObjType.fire] = new objectInfo(114, Lang.GetText(214), Lang.GetText(264), SprModes.Repair, SprModes.none);
        
        info[(int)TE.GameObjType.festival] = new objectInfo(119, Lang.GetText(215), Lang.GetText(265), SprModes.Repair, SprModes.InviteLeaveMany);

        // These types open no buttons when broken. When normal, they share the InviteLeaveMany
        // layout.
        info[(int)TE.GameObjType.titanic] = new objectInfo(109, Lang.GetText(225), Lang.GetText(275), SprModes.none, SprModes.InviteLeaveMany);
        info[(int)TE.GameObjType.temple] = new objectInfo(96, Lang.GetText(226), Lang.GetText(276), SprModes.none, SprModes.InviteLeaveMany);
        info[(int)TE.GameObjType.barrel] = new objectInfo(100, Lang.GetText(236), Lang.GetText(286), SprModes.none, SprModes.InviteLeaveMany);
        info[(int)TE.GameObjType.stonePit] = new objectInfo(99, Lang.GetText(237), Lang.GetText(287), SprModes.none, SprModes.InviteLeaveMany);
        info[(int)TE.GameObjType.refrigerator] = new objectInfo(127, Lang.GetText(233), Lang.GetText(283), SprModes.none, SprModes.InviteLeaveMany);
        info[(int)TE.GameObjType.trolley] = new objectInfo(129, Lang.GetText(227), Lang.GetText(277), SprModes.none, SprModes.InviteLeaveMany);
        info[(int)TE.GameObjType.airship]= new objectInfo(125, Lang.GetText(232), Lang.GetText(282), SprModes.none, SprModes.InviteLeaveMany);
        info[(int)TE.GameObjType.rum] = new objectInfo(105, Lang.GetText(235), Lang.GetText(285), SprModes.none, SprModes.InviteLeaveMany);

        info[(int)TE.GameObjType.stairs] = new objectInfo(104, Lang.GetText(216), Lang.GetText(266), SprModes.Repair, SprModes.none);

        info[(int)TE.GameObjType.troll] = new objectInfo(118, Lang.GetText(221), Lang.GetText(271), SprModes.none, SprModes.Change);

        // The totem is the only type whose broken state uses the Totem layout.
        info[(int)TE.GameObjType.totem] = new objectInfo(93, Lang.GetText(228), Lang.GetText(278), SprModes.Totem, SprModes.none);// тотем
        info[(int)TE.GameObjType.lamp] = new objectInfo(124, Lang.GetText(231), Lang.GetText(281), SprModes.Repair, SprModes.none);
        info[(int)TE.GameObjType.lift] = new objectInfo(103, Lang.GetText(219), Lang.GetText(269), SprModes.Repair, SprModes.none);// кран
        info[(int)TE.GameObjType.hydrant] = new objectInfo(142, Lang.GetText(239), Lang.GetText(289), SprModes.Hydrant, SprModes.none);
        info[(int)TE.GameObjType.tnt] = new objectInfo(169, Lang.GetText(240), Lang.GetText(290), SprModes.none, SprModes.MakeTNT);
        info[(int)TE.GameObjType.blockage] = new objectInfo(170, Lang.GetText(241), Lang.GetText(291), SprModes.none, SprModes.Explode);
        info[(int)TE.GameObjType.waterTower] = new objectInfo(116, Lang.GetText(229), Lang.GetText(279), SprModes.Repair, SprModes.InviteLeaveMany);
    }

    private void InitMidMode()
    {
        // Sized by last, with one slot for each value from none up to the value before last.
        // SetSprMode indexes this array by the mode.
        MidMode = new MidMode_t[(int)SprModes.last]; // init structure for all modes in Gui
        // All buttons share the row height y1. The x values are fixed slot positions along it, and
        // xR is the rightmost slot.
        float y1 = 84f;         // y position
        float xL = 735f;        // |*********|*********|
        float xR = 960f;        // |    |**************|
        float dR = 115f;        // |****************|**|
        float xN = 485f;        // |*********|*********|
        float xC = 597f;        // |****|*************|
        float xV = 709f;        // |*******|***********|
        float xI = 821f;        // |**|****************|
        float x1 = 500;         //  |*********|       |
        float x2 = 620;         //  |****|****|       |
        float x3 = 740f;        // |**|**|******|     |
        // The four numbers are the sprite id followed by the Lang text ids for the enabled,
        // disabled and locked hints, in the order SetHintText reads them.
        btn_t spr68 = new btn_t(68, 0, 400, 0);
        btn_t spr69 = new btn_t(69, 311, 0, 0);
        btn_t spr62 = new btn_t(62, 314, 400, 326);
        btn_t spr65 = new btn_t(65, 303, 0, 0);             // Totem
        btn_t spr61 = new btn_t(61, 300, 0, 0);
        btn_t spr67 = new btn_t(67, 331, 400, 0);
        btn_t spr83 = new btn_t(83, 330, 400, 336);
        btn_t spr84 = new btn_t(84, 305, 400, 0);
        btn_t spr171 = new btn_t(171, 347, 400, 0);
        btn_t spr75 = new btn_t(75, 328, 400, 0);
        btn_t spr86 = new btn_t(86, 0, 0, 0);
        btn_t spr49 = new btn_t(49, 0, 0, 0);
        btn_t spr78 = new btn_t(78, 0, 0, 0);
        btn_t spr79 = new btn_t(79, 301, 400, 0);
        btn_t spr77 = new btn_t(77, 307, 400, 325);
        btn_t spr92 = new btn_t(92, 308, 400, 325);
        btn_t spr71 = new btn_t(71, 309, 400, 325);
        btn_t spr88 = new btn_t(88, 310, 400, 325);
        btn_t spr74 = new btn_t(74, 302, 0, 0);
        btn_t spr153 = new btn_t(153, 345, 400, 0);
        btn_t spr72 = new btn_t(72, 321, 421, 0);
        btn_t spr91 = new btn_t(91, 315, 400, 326);
        btn_t spr70 = new btn_t(70, 322, 422, 0);
        btn_t spr64 = new btn_t(64, 313, 400, 326);
        btn_t spr173 = new btn_t(173, 346, 400, 0);
        btn_t spr90 = new btn_t(90, 304, 400, 0);
        btn_t spr89 = new btn_t(89, 312, 400, 326);
        btn_t spr63 = new btn_t(63, 337, 400, 0);
        btn_t spr73 = new btn_t(73, 332, 400, 0);
        btn_t spr87 = new btn_t(87, 306, 400, 327);
        btn_t spr85 = new btn_t(85, 0, 0, 0);
        btn_t spr82 = new btn_t(82, 0, 0, 0);
        btn_t spr76 = new btn_t(76, 0, 0, 0);
        //0
        MidMode[(int)SprModes.none] = new MidMode_t(new btnInfo[0]);
        //1
        MidMode[(int)SprModes.Process] = new MidMode_t(new btnInfo[1]
       { 
            new btnInfo(xR, y1, spr61)
       });
        //2
        MidMode[(int)SprModes.Hireworker] = new MidMode_t(new btnInfo[1]
       {
            new btnInfo(xL, y1, spr79)
       });
        //3
        MidMode[(int)SprModes.HouseBuilding] = new MidMode_t(new btnInfo[2]
       {
            new btnInfo(xL - 100, y1, spr74),
            new btnInfo(xL + 80, y1, spr65)
       });
        //4
        MidMode[(int)SprModes.Repair] = new MidMode_t(new btnInfo[1]
       {
            new btnInfo(xL, y1, spr90) // центрированная первая кнопка
       });
        //5
        MidMode[(int)SprModes.RepairDestroy] = new MidMode_t(new btnInfo[2]
       {
            new btnInfo(xL, y1, spr90),
            new btnInfo(xR, y1, spr84)
       });
        //6
        MidMode[(int)SprModes.UnfreezeDestroy] = new MidMode_t(new btnInfo[2]
       {
            new btnInfo(xL, y1, spr73),
            new btnInfo(xR, y1, spr84)
       });
        //7
        MidMode[(int)SprModes.UpgradeDestroy] = new MidMode_t(new btnInfo[3]
       {
            new btnInfo(575f, y1, spr87),
            new btnInfo(700f, y1, spr83),
            new btnInfo(xR, y1, spr84)
       });
        //8
        MidMode[(int)SprModes.House1234] = new MidMode_t(new btnInfo[5]
       {
            new btnInfo(xN, y1, spr77),
            new btnInfo(xC, y1, spr92),
            new btnInfo(xV, y1, spr71),
            new btnInfo(xI, y1, spr88),
            new btnInfo(xR, y1, spr69)
       });
        //9
        MidMode[(int)SprModes.Building1234] = new MidMode_t(new btnInfo[5]
       {
            new btnInfo(xN, y1, spr89),
            new btnInfo(xC, y1, spr64),
            new btnInfo(xV, y1, spr62),
            new btnInfo(xI, y1, spr91),
            new btnInfo(xR, y1, spr69)
       });
        //10
        MidMode[(int)SprModes.OnlyDestroy] = new MidMode_t(new btnInfo[1]
       {
            new btnInfo(xL, y1, spr84)
       });
        //11
        MidMode[(int)SprModes.Bonus12Destroy] = new MidMode_t(new btnInfo[2] 
       {
            new btnInfo(xL, y1, spr75),
            new btnInfo(xR, y1, spr84)
       });
        //12
        MidMode[(int)SprModes.ExchangeWoodDestroy] = new MidMode_t(new btnInfo[4]
       {
            new btnInfo(x1, y1, spr85),
            new btnInfo(x2, y1, spr82),
            new btnInfo(x3, y1, spr76),
            new btnInfo(xR, y1, spr84)
       });
        //13
        MidMode[(int)SprModes.ExchangeFoodDestroy] = new MidMode_t(new btnInfo[4]
       {
            new btnInfo(x1, y1, spr86),
            new btnInfo(x2, y1, spr49),
            new btnInfo(x3, y1, spr78),
            new btnInfo(xR, y1, spr84)
       });
        //14
        MidMode[(int)SprModes.InviteLeave] = new MidMode_t(new btnInfo[2]
       {
            new btnInfo(xR - dR, y1, spr72),
            new btnInfo(xR, y1, spr70)
       });
        //15
        MidMode[(int)SprModes.InviteLeaveMany] = new MidMode_t(new btnInfo[2]
       {
            new btnInfo(xR - dR, y1, spr72),
            new btnInfo(xR, y1, spr70)
       });
        //16
        MidMode[(int)SprModes.Agreement] = new MidMode_t(new btnInfo[1]
       {
            new btnInfo(xL, y1, spr68)
       });
        //17
        MidMode[(int)SprModes.Change] = new MidMode_t(new btnInfo[1]
       {
            new btnInfo(xL, y1, spr67)
       });
        //18
        MidMode[(int)SprModes.Totem] = new MidMode_t(new btnInfo[1]
       {
            new btnInfo(xL, y1, spr63)
       });
        //19
        MidMode[(int)SprModes.Hydrant] = new MidMode_t(new btnInfo[1]
       {
            new btnInfo(xL, y1, spr153)
       });
        //21
        MidMode[(int)SprModes.MakeTNT] = new MidMode_t(new btnInfo[1]
       {
            new btnInfo(xL, y1, spr173)
       });
        //20
        MidMode[(int)SprModes.Explode] = new MidMode_t(new btnInfo[1]
       {
            new btnInfo(xL, y1, spr171)
       });
    }
    #endregion
}
#region Infoclasses

// Структура состояния панели
[Serializable]
public class MidMode_t
{
    /// <summary>
    /// The array is stored as passed, so all modes that share one button definition refer to the
    /// same btn_t object.
    /// </summary>
    public MidMode_t(btnInfo[] _btns)
    {
        btns = _btns;
    }
    /// <summary>
    /// The array order sets which pool button shows each entry: entry i goes to Buttons[i].
    /// </summary>
    public  btnInfo[]   btns;
}
// Структура состояния кнопки
[Serializable]
public class btn_t
{
    /// <summary>
    /// si is the sprite id shown on the button. The three hint arguments are Lang text ids chosen
    /// by the button's lock and enable state.
    /// </summary>
    public btn_t(int si, int hiEnable, int hiDisable, int hiLock)
    {
        spriteId = si;
        this.hiEnable = hiEnable;
        this.hiDisable = hiDisable;
        this.hiLock = hiLock;
    }
    public int spriteId;
    public int hiEnable;
    public int hiDisable;
    public int hiLock;
}

/// <summary>
/// A layout entry pairs a panel position with the button definition shown there.
/// </summary>
[Serializable]
public class btnInfo
{
    public btnInfo(float x, float y, btn_t _btn)
    {
        // The two-argument Vector3 constructor leaves z at 0.
        pos = new Vector3(x, y);
        btn = _btn;
    }
    public Vector3 pos;
    public btn_t btn;
}
// Класс состояния объекта
[Serializable]
public class objectInfo
{
    /// <summary>
    /// Stores one table row as given. SetMode uses it to choose a mode and to fill the panel's
    /// picture, name and description.
    /// </summary>
    public objectInfo(int _si, string _name, string _description, MiddleGI.SprModes _broken, MiddleGI.SprModes _normal)
    {
        si = _si;
        name = _name;
        description = _description;
        broken = _broken;
        normal = _normal;
    }

    /// <summary>
    /// Sprite id put on imageInfo when the object is selected.
    /// </summary>
    public int si;
    public string name;
    public string description;
    /// <summary>
    /// Mode opened when the object is broken. SetMode replaces it with UnfreezeDestroy for houses
    /// in winter.
    /// </summary>
    public MiddleGI.SprModes broken;
    public MiddleGI.SprModes normal;
}


/// <summary>
/// Holds the scene parts and animation clip names for one end-of-level star.
/// </summary>
[Serializable]
public class EndLevelStar
{
    public Transform transfContainer;
    public Animation animMove;
    public Animation animRot;
    public ParticleSystem ps;
    public ParticleSystem ps_star;
    public string destr;
    public string complete;
    public string rot;
    
    /// <summary>
    /// Reparents the star under the scene transform so it moves apart from the panel. It then plays
    /// the destr move clip, the fixed "spr_4" rotation clip and the first particle system.
    /// </summary>
    public void Fall()
    {
        transfContainer.parent = dMain.Instance.sceneTransf;
        animMove.Play(destr);
        animRot.Play("spr_4");
        ps.Play();
    }
    /// <summary>
    /// Same reparenting as Fall. It plays the complete and rot clips and both particle systems,
    /// including the star particles.
    /// </summary>
    public void Complete()
    {
        transfContainer.parent = dMain.Instance.sceneTransf;
        animMove.Play(complete);
        animRot.Play(rot);
        ps.Play();
        ps_star.Play();
    }
}
#endregion
