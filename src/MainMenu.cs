/*
 * Runs the main menu scene as a state machine over mainMenuState, and each frame MyUpdate updates
 * only the panel that belongs to the current state. Awake binds every button to a handler and
 * builds an MMCamera, whose animation milestones call back into CameraEvent. The play,
 * achievements and authors buttons only start a camera move; the state changes later, when
 * MMCamera reports that the animation reached its point. ChangeState applies the side effects of
 * each old-to-new pair and records prevState, which the yes/no dialog handlers use to return.
 * Enter and Leave switch the whole menu on and off.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

    public MeshRenderer titleRend;
    public MeshRenderer btnBgRend;

    public dGuiSimpleButton playBtn;
    public dGuiSimpleButton achievement;
    public dGuiSimpleButton optionsBtn;
    public dGuiSimpleButton authorsBtn;
    public dGuiSimpleButton changePlayerBtn;
    public dGuiSimpleButton exitBtn;

    public tk2dTextMesh hiPlayerTxt;

    public EnterName enterName;
    public ChangePlayer changePlayer;
    public Authors authors;
    public Achievements achieve;
    public Map map;
    public CurveMove topPart;
    public CurveMove bottomPart;

    /// <summary>
    /// Slot index of the last add or delete button pressed; OnYNMessageOk deletes the profile at
    /// this index once the deletion is confirmed.
    /// </summary>
    public int curI;
	#region animation
	public Animation camerAnim;
	public Animation doorsAnim;
	public Animation bookAnim;
    public Camera mainCamera;
	#endregion

    #region state
    enum mainMenuState
    {
        mainMenu,
        enterName,
        changePlayer,
        options,
        achievements,
        authors,
        map,
        ynMess
    }
    mainMenuState state;
    /// <summary>
    /// Holds the state before the latest change, so a yes/no dialog can return to where it was
    /// opened from.
    /// </summary>
    mainMenuState prevState;
    #endregion

    public void Enter(bool onMap)
    {
        // Starting fully opaque and then hiding the fade gives a fade-in on every entry.
        G.Fade.SetAlpha(1);
        G.Fade.Hide(null);
        Visible = true;
        mainCamera.enabled = true;
        // With no saved profile the player must type a name first; the room intro waits until
        // OnEnterNameOk.
        if(G.Profile.noProfile)
        {
            ChangeState(mainMenuState.enterName);
        }
        else
        {
            EnterToTheRoom();
            if (onMap)
            {
                // ChangeState ignores a change to the state already held, so re-entering while in
                // map state calls map.Enter directly.
                if (state == mainMenuState.map)
                {
                    map.Enter();
                    // When both survey and bfgBuild are set and the last level is 11 or more,
                    // returning to the map leads to the survey question, which ChangeState shows
                    // for the map to ynMess pair.
                    if (dMain.Instance.survey && dMain.Instance.bfgBuild && G.curProfile.CurProgress.lastLvl >= 11)
                    {
                        ChangeState(mainMenuState.ynMess);
                    }
                }
                else
                {
                    ChangeState(mainMenuState.map);
                }
            }
            else
            {
                ChangeState(mainMenuState.mainMenu);
                SetHiPlayerText();
                
            }
        }
        // The yes/no dialog and the options panel are shared objects, so their buttons are bound
        // to this menu again on every Enter.
        G.YNMess.okBtn.OnMouseUp = OnYNMessageOk;
        G.YNMess.cancelBtn.OnMouseUp = OnYNMessageCancel;

        G.Opt.closeBtn.OnMouseUp = OnOptionsOk;
    }

    public void Leave()
    {
        Visible = false;
        mainCamera.enabled = false;
        // The map is entered only while in map state, so it is left only in that state.
        if (state == mainMenuState.map)
        {
            map.Leave();
            map.HideBottom();
        }
        Music.Instance.Stop();
    }
    #region run
    public void MyUpdate()
    {
        mmCam.MyUpdate();
        // Once the doors' opening clip ends, the same clip plays backwards from its last frame to
        // close them; clearing doorsOpen makes this happen once per opening.
        if(doorsOpen && !doorsAnim.isPlaying)
        {
            doorsOpen = false;
            doorsAnim["open"].speed = -1;
            doorsAnim["open"].time = doorsAnim["open"].length;
            doorsAnim.Play("open");
        }
        // Only the panel of the current state receives updates and input each frame.
        switch(state)
        {
            case mainMenuState.mainMenu:
                playBtn.MyUpdate();
                achievement.MyUpdate();
                optionsBtn.MyUpdate();
                authorsBtn.MyUpdate();
                changePlayerBtn.MyUpdate();
                exitBtn.MyUpdate();
                    break;
            case mainMenuState.enterName:
                    enterName.MyUpdate();
                    break;
            case mainMenuState.changePlayer:
                    changePlayer.MyUpdate();
                    break;
            case mainMenuState.options:
                    G.Opt.MyUpdate();
                    break;
            case mainMenuState.achievements:
                    achieve.MyUpdate();
                    break;
            case mainMenuState.authors:
                    authors.MyUpdate();
                    break;
            case mainMenuState.map:
        		    map.MyUpdate();
        		    break;
            case mainMenuState.ynMess:
                    G.YNMess.MyUpdate();
                        break;
        }
    }
    #endregion



    #region private
    /// <summary>
    /// Makes the camera intro and the door opening run only on the first EnterToTheRoom.
    /// </summary>
    bool firstEnter;
    bool doorsOpen;
    
    // visible прячет всё GUI
    bool Visible
    {
        set
        {
            // A chained assignment applies the one value to the title, the background, every
            // button and the greeting text.
            titleRend.enabled =
            btnBgRend.enabled = 
            playBtn.Visible = 
            achievement.Visible = 
            optionsBtn.Visible =
            authorsBtn.Visible = 
            changePlayerBtn.Visible = 
            exitBtn.Visible = 
            hiPlayerTxt.renderer.enabled=
            value;
        }
    }

    void Awake()
    {
        // Language data must be loaded before the button captions below are looked up with
        // Lang.GetText.
        Lang.LoadData(dMain.Instance.curLang);
        transform.position = Vector3.zero;
        
        Visible = false;
        state = mainMenuState.mainMenu;
        firstEnter = true;
        doorsOpen = false;
        prevState = state;

        playBtn.OnMouseUp = OnPlay;
        achievement.OnMouseUp = OnAchievements;
        optionsBtn.OnMouseUp = OnOptions;
        authorsBtn.OnMouseUp = OnAuthors;
        changePlayerBtn.OnMouseUp = OnChangePlayer;
        exitBtn.OnMouseUp = OnExit;
        map.ChangePlayMode = ChangePlayMode;

        enterName.okBtn.OnMouseUp = OnEnterNameOk;
        enterName.cancelBtn.OnMouseUp = OnEnterNameCancel;


        // Each add and delete button stores its slot index, so the shared handlers OnAddPlayer and
        // OnDeletePlayer know which slot was pressed; deleteBtns is indexed over the length of
        // addBtns.
        for(int i = 0; i < changePlayer.addBtns.Length; i++)
        {
            changePlayer.addBtns[i].id = i;
            changePlayer.deleteBtns[i].id = i;
            changePlayer.addBtns[i].OnMouseUpInt = OnAddPlayer;
            changePlayer.deleteBtns[i].OnMouseUpInt = OnDeletePlayer;
        }


        changePlayer.okBtn.OnMouseUp = OnChPlayerOk;
        changePlayer.cancelBtn.OnMouseUp = OnChPlayerCancel;

        achievement.Text = Lang.GetText(5);
        optionsBtn.Text = Lang.GetText(2);
        authorsBtn.Text = Lang.GetText(6);
        changePlayerBtn.Text = Lang.GetText(22);

        // The camera controller reports animation milestones through CameraEvent, and those events
        // drive most state changes.
        mmCam = new MMCamera(camerAnim,CameraEvent);
        doorsAnim.AddClip(doorsAnim.clip, "open");
        // The book clip is split at frame 13: frames 0 to 13 open the book and frames 13 to 27
        // close it.
        bookAnim.AddClip(bookAnim.clip, "open", 0, 13);
        bookAnim.AddClip(bookAnim.clip, "close", 13, 27);


        authors.Visible = false;
        authors.backBtn.OnMouseUp = OnAuthorsClose;

        achieve.Initialize();
        achieve.backBtn.OnMouseUp = OnAchieveClose;

        map.Initialize();
        map.cancel.OnMouseUp = OnMapClose;
        dMain.Instance.mainMenu = this;
    }
    void EnterToTheRoom()
    {
        // Only the first entry plays the camera's start move and opens the doors; music starts on
        // every entry.
        if(firstEnter){
            firstEnter = false;
            mmCam.Move(MMCamera.point.main);
            doorsAnim.Play("open");
            doorsOpen = true;
        }
        Music.Instance.Play(true);
    }
    #region camera
    MMCamera mmCam;

    /// <summary>
    /// Events arrive from MMCamera.MyUpdate. Each Complete event turns a finished move into a state
    /// change, while each ShowGui event fires partway through its clip.
    /// </summary>
    void CameraEvent(MMCamera.camEvents ev)
    {
        Debug.Log("Camera event " +ev);
        switch (ev)
        {
            case MMCamera.camEvents.startComplete:
                //ничего не делаем, всё уже показано
                break;
            case MMCamera.camEvents.startShowGui:
                PlayTopBottom();
                break;
            case MMCamera.camEvents.bookOpen:
                bookAnim.Play("open");
                break;
            case MMCamera.camEvents.mainBookComplete:
                ChangeState(mainMenuState.map);
                break;
            case MMCamera.camEvents.mainBookRevComplete:
                break;
            case MMCamera.camEvents.book2Complete:
                ChangeState(mainMenuState.authors);
                break;
            case MMCamera.camEvents.book1Complete:
                ChangeState(mainMenuState.achievements);
                break;
            case MMCamera.camEvents.mainBookRevShowGui:
                ChangeState(mainMenuState.mainMenu);
                break;
            case MMCamera.camEvents.book1RevShowGui:
                PlayTopBottom();
                break;
        }
    }
    #endregion

    void PlayTopBottom()
    {
        topPart.Play();
        bottomPart.Play();
    }

    void ChangePlayMode()
    {
        // The mode switch happens under the fade: the map is left now, and it is entered again
        // only after the fade is fully shown and the profile mode has changed.
        G.Fade.Show(OnFaderShowSwitchPlayMode);
        map.Leave();
    }

    void OnFaderShowSwitchPlayMode()
    {
        G.curProfile.SwitchMode();
        map.Enter();
        G.Profile.SaveData();
        G.Fade.Hide(null);
    }

    /// <summary>
    /// The pair of old and new state decides what happens, and pairs that are not listed only
    /// record the new state. A change to the current state returns early and also leaves prevState
    /// as it was.
    /// </summary>
    void ChangeState(mainMenuState newState)
    {
        Debug.Log("state = " +state +"\tnewState = "+newState);
        if (state == newState) return;
        switch (state)
        {
            case mainMenuState.mainMenu:
                // Panels opened from the main menu as overlays show the shade behind them, and
                // returning to the main menu hides it.
                if(newState == mainMenuState.enterName){
                    enterName.Visible = true;
                    // Opened from the main menu, the name box starts with a default Lang text;
                    // opened from the player list, it starts empty.
                    enterName.inputText.Text = Lang.GetText(23);
                    G.Shade.Show(null);
                }else if (newState == mainMenuState.changePlayer)
                {
                    changePlayer.Visible = true;
                    changePlayer.ReloadPlayerList();
                    G.Shade.Show(null);
                }else if (newState == mainMenuState.options)
                {
                    G.Opt.Enter();
                    G.Shade.Show(null);
                }else if (newState == mainMenuState.achievements)
                {
                    achieve.Enter();
                }else if(newState == mainMenuState.authors){
                    authors.Visible = true;
                }else if (newState == mainMenuState.ynMess)
                {
                    G.Shade.Show(null);
                }
                else if (newState == mainMenuState.map)
                {
                    map.Enter();
                }
                break;
            case mainMenuState.enterName:
                if (newState == mainMenuState.changePlayer)
                {
                    changePlayer.Visible = true;
                    changePlayer.ReloadPlayerList();
                }else if(newState == mainMenuState.mainMenu){
                    G.Shade.Hide(null);
                }else if(newState == mainMenuState.ynMess){
                    G.YNMess.Visible = true;
                }
                // Leaving name entry always hides its panel, whatever the new state is.
                enterName.Visible = false;
                break;
            case mainMenuState.changePlayer:
                if (newState == mainMenuState.enterName)
                {
                    enterName.inputText.Text = string.Empty;
                    enterName.Visible = true;
                    
                }else if(newState == mainMenuState.mainMenu){
                    G.Shade.Hide(null);
                
                }
                changePlayer.Visible = false;
                break;
            case mainMenuState.options:
                if(newState == mainMenuState.mainMenu){
                    G.Opt.Leave();
                    G.Shade.Hide(null);
                }else if (newState == mainMenuState.ynMess)
                {
                    G.YNMess.Visible = true;
                }
                break;
            case mainMenuState.achievements:
                if (newState == mainMenuState.mainMenu)
                {
                    achieve.Leave();
                    mmCam.Move(MMCamera.point.main);
                }
                break;
            case mainMenuState.authors:
                if (newState == mainMenuState.mainMenu)
                {
                    
                    authors.Visible = false;
                    mmCam.Move(MMCamera.point.main);
                    PlayTopBottom();
                }
                break;

            case mainMenuState.map:
                if (newState == mainMenuState.mainMenu){
                    // Returning from the map plays the top and bottom parts again, as OnPlay did
                    // when leaving the menu.
                    PlayTopBottom();
                }else if(newState == mainMenuState.ynMess && dMain.Instance.survey){
                    G.Shade.Show(null);
                    // The survey dialog is shown only when survey is set.
                    G.YNMess.Show(YNMessage.ynMessType.survey, true);
        		}
                break;
            case mainMenuState.ynMess:
                if (newState == mainMenuState.mainMenu)
                {
                    G.Shade.Hide(null);
                }else if(newState == mainMenuState.changePlayer){
                    changePlayer.Visible = true;
                }else if(newState == mainMenuState.enterName){
                    enterName.Visible = true;
                }
                else if (newState == mainMenuState.map)
                {
                    G.Shade.Hide(null);
                }
                // The dialog is hidden whatever state follows it.
                G.YNMess.Visible = false;
                break;
        }
        // Example: going from mainMenu to ynMess sets prevState to mainMenu. Closing the dialog
        // then returns to mainMenu and leaves prevState set to ynMess.
        prevState = state;
        state = newState;
    }
    void SetHiPlayerText()
    {
        hiPlayerTxt.text = Lang.GetTextWithText(21, G.curProfile.userName);
    }
    #endregion
	#region input
	#region main menu
	/// <summary>
	/// Play only starts the camera move; the map state begins when MMCamera reports
	/// mainBookComplete, after bookOpen has played the book's opening.
	/// </summary>
	void OnPlay()
	{
        Debug.Log("Play");
        PlayTopBottom();
		mmCam.Move(MMCamera.point.map);
	}
	
	void OnAchievements()
	{
        Debug.Log("Achievements");
        PlayTopBottom();
		mmCam.Move(MMCamera.point.achieve);
	}
	
	void OnOptions()
	{
        Debug.Log("Options");
        ChangeState(mainMenuState.options);
	}
	
	void OnAuthors()
	{
        // As with achievements, the authors state begins when the camera reports book2Complete.
        Debug.Log("Authors");
        PlayTopBottom();
		mmCam.Move(MMCamera.point.authors);
	}
	
	void OnChangePlayer()
	{
        Debug.Log("ChangePlayer");
        ChangeState(mainMenuState.changePlayer);
	}
    void OnExit()
    {
        // The message type is set before the state change, so OnYNMessageOk can read curMess to
        // recognise the exit request.
        G.YNMess.Show(YNMessage.ynMessType.exitGameFromGame, false);
        ChangeState(mainMenuState.ynMess);
    }
    #endregion


    #region Map
    /// <summary>
    /// The main menu state comes back through mainBookRevShowGui, once the reverse clip has passed
    /// 0.8 s.
    /// </summary>
    void OnMapClose()
    {
        bookAnim.Play("close");
        map.Leave();
        G.YNMess.okBtn.OnMouseUp = OnYNMessageOk; //the map's expert mode question took them
        G.YNMess.cancelBtn.OnMouseUp = OnYNMessageCancel;
        mmCam.Move(MMCamera.point.main);
    }
    #endregion
    #region EnterName
    void OnEnterNameOk()
    {
        // The new profile is made current at once.
        G.Profile.SetCurProfile(G.Profile.AddProfile(enterName.inputText.Text));
        // noProfile is still true here only when no profile existed before this one. In that case
        // the first profile leads straight into the room, while a later one returns to the player
        // list. The flag is cleared only after this check.
        if (G.Profile.noProfile)
        {
            ChangeState(mainMenuState.mainMenu);
            EnterToTheRoom();
        }
        else
        {
            ChangeState(mainMenuState.changePlayer);
        }
        G.Profile.noProfile = false;
        G.Profile.SaveData();
        SetHiPlayerText();
    }
    void OnEnterNameCancel()
    {
        ChangeState(mainMenuState.changePlayer);
    }
    #endregion

    #region changePlayer
    void OnAddPlayer(int i)
    {
        curI = i;
        ChangeState(mainMenuState.enterName);
    }
    void OnDeletePlayer(int i)
    {
        // The state changes before the dialog is shown, so the player list is hidden and prevState
        // records changePlayer for the confirmation.
        curI = i;
        ChangeState(mainMenuState.ynMess);
        G.YNMess.Show(YNMessage.ynMessType.deletePlayer, false);
    }
    void OnChPlayerOk()
    {
        // The highlighted list entry becomes the current profile before its settings are applied.
        G.Profile.SetCurProfile(changePlayer.itemList.Active);
        G.Profile.SaveData();
        changePlayer.ApplyPlayerSettings();
        ChangeState(mainMenuState.mainMenu);
        SetHiPlayerText();
    }

    void OnChPlayerCancel()
    {
        ChangeState(mainMenuState.mainMenu);
        SetHiPlayerText();
    }

    #endregion

    #region options
    void OnOptionsOk()
    {
        ChangeState(mainMenuState.mainMenu);
    }
    #endregion
    #region YN Message
    void OnYNMessageOk()
    {
        // prevState is the state that opened the dialog, and curMess decides what Ok confirms.
        switch (prevState)
        {
            case mainMenuState.mainMenu:
                if (G.YNMess.curMess == YNMessage.ynMessType.exitGameFromGame)
                {
                    Application.Quit();
                }

                break;
            case mainMenuState.changePlayer:
                
                if (G.YNMess.curMess == YNMessage.ynMessType.deletePlayer)
                {
                    G.Profile.DeleteProfile(curI);
                    // After a deletion the first profile becomes current and the list is rebuilt
                    // before saving.
                    G.Profile.SetCurProfile(0);
                    changePlayer.ReloadPlayerList();
                    G.Profile.SaveData();
                }
                break;
            case mainMenuState.enterName:
                break;
            case mainMenuState.options:

                break;
            case mainMenuState.map:
                if (dMain.Instance.survey && dMain.Instance.bfgBuild)Application.Quit();
                break;
        }
        // Both buttons return to the state that opened the dialog.
        ChangeState(prevState);
    }

    void OnYNMessageCancel()
    {
        ChangeState(prevState);
    }
    #endregion
    #region authors
    void OnAuthorsClose()
    {
        ChangeState(mainMenuState.mainMenu);
    }
    #endregion
    #region achievements
    void OnAchieveClose()
    {
        ChangeState(mainMenuState.mainMenu);
    }
    #endregion
	#endregion


}
/// <summary>
/// Plays camera moves between fixed points as named sections of one animation clip and reports
/// progress through a callback. Move starts the section for the current-to-target pair and turns on
/// GUI mouse ignore. MyUpdate must be called every frame: it raises timed and completion events
/// and, once the animation stops, makes the target the current point and turns mouse ignore off.
/// </summary>
public class MMCamera
{
	#region animation names
	const string start = "start";
	const string book1 = "book1";
	const string book1Rev = "book1Rev";
	const string mainBook = "mainBook";
	const string mainBookRev = "mainBookRev";
	const string book2 = "book2";
	const string book2Rev = "book2Rev";
	#endregion
	
	#region events
	public enum camEvents
	{
		startComplete,
		startShowGui,
		
		bookOpen,
		
		mainBookComplete,
		mainBookRevComplete,
		
		book2Complete,
		book1Complete,

        mainBookRevShowGui,
        book1RevShowGui
	}
	public delegate void CamEvent(camEvents ev);
	#endregion
	
	#region положения
	public enum point
	{
		start,
		main,
		map,
		authors,
		achieve
	}
	public point cur,targ;
	#endregion
	
	Animation anim;
	CamEvent camEvent;
	
	public MMCamera( Animation an, CamEvent ev)
	{
		anim = an;
		camEvent = ev;
		//создаём анимационные клипы
		anim.AddClip(anim.clip, start, 0, 200);
		anim.AddClip(anim.clip, book1, 200, 300);
		anim.AddClip(anim.clip, book1Rev, 301, 350);
		anim.AddClip(anim.clip, mainBook, 351, 450);
		anim.AddClip(anim.clip, mainBookRev, 451, 500);
		anim.AddClip(anim.clip, book2, 500, 598);
		anim.AddClip(anim.clip, book2Rev, 598, 649);
		
		cur = point.start;
		targ = point.start;
	}	
	
	
	public void Move(point to)
	{
		// A clip exists only for start to main and for moves between main and the other points.
		// Any other pair sets targ without playing anything, so the next MyUpdate finds no
		// animation playing and sets cur to targ at once.
		if( cur == to)return;
		targ = to;
        dMain.Instance.GuiMouseIgnore = true;
		// Resetting this lets the new move fire its mid-clip event once.
		useEvent1 = false;
		switch(cur)
		{
		case point.start:
			if(targ == point.main)
			{
				anim.Play(start);
			}
			break;
		case point.main:
			if(targ == point.map){
				anim.Play(mainBook);
			}else if(targ == point.achieve)
			{
				anim.Play(book1);
			}else if(targ == point.authors)
			{
				anim.Play(book2);
			}
			break;
		case point.map:
			if(targ == point.main){
				anim.Play(mainBookRev);
			}
			break;
		case point.achieve:
			if(targ == point.main){
				anim.Play(book1Rev);
			}
			break;
		case point.authors:
			if(targ == point.main)
			{
				anim.Play(book2Rev);
			}
			break;
		}
	}

	bool useEvent1;
    
	public void MyUpdate()
	{
		// No events fire while the camera rests at its target.
		if(cur!=targ)
		{
			switch(cur)
			{
			case point.start:
				if(targ == point.main){
					if(!anim.isPlaying){
						camEvent(camEvents.startComplete);
					}
					// Times are seconds into the playing section; for example, startShowGui fires
					// once the start section passes 5.85 s.
					if(anim[start].time >=5.85f && !useEvent1){
						camEvent(camEvents.startShowGui);
						useEvent1 = true;
					}
				}
				break;
			case point.main:
				if(targ == point.map){
					if(!anim.isPlaying)
					{
						// Completion events fire on the same call that sets cur to targ, so each
						// fires once per move.
						camEvent(camEvents.mainBookComplete);
					}
					if(anim[mainBook].time >= 2.8f && !useEvent1)
					{
						camEvent(camEvents.bookOpen);
						useEvent1 = true;
					}
				}else if(targ == point.achieve)
				{
					if(!anim.isPlaying)
					{
						camEvent(camEvents.book1Complete);
					}
				}else if(targ == point.authors){
					if(!anim.isPlaying)
					{
						camEvent(camEvents.book2Complete);
					}
				}
				break;
			case point.map:
				if(targ == point.main){
					if(!anim.isPlaying)
					{
						camEvent(camEvents.mainBookRevComplete);
					}
					if(anim[mainBookRev].time >= 0.8f && !useEvent1)
					{
						camEvent(camEvents.mainBookRevShowGui);
						useEvent1 = true;
					}
				}
				break;
			case point.achieve:
                if (targ == point.main && anim[book1Rev].time >= 0.9f && !useEvent1)
                {
                    camEvent(camEvents.book1RevShowGui);
                    useEvent1 = true;
                }
				break;
			}
			// Arrival is decided by the animation stopping, not by elapsed time.
			if(!anim.isPlaying)
			{
				//пришли а точку назначения
				cur = targ;
                dMain.Instance.GuiMouseIgnore = false;
			}
		}
	}
}
