/*
 * Runs a festival that starts broken, is built by a crew paid for with Repair, and then hosts
 * dancing workers who earn SpecRes1. Building waits until all Repair[0].count workers have
 * arrived, then cross-fades the finished sprite in over repairTime. In the normal state each hire
 * sends one dancer to its own point; dance time builds faster with more dancers, and each full
 * period drops one resource and advances curState. When curState reaches states, everyone leaves
 * and the festival can no longer be selected. acceptedWorkers counts dancers sent and workersIn
 * counts dancers arrived; the animation, particles, looping sound and paused music follow
 * workersIn.
 */
using UnityEngine;
using CustomUtil;

public class Festival : Base {
	/// <summary>
	/// Sprite ids for the broken look and for the built look, which the fading overlay and the
	/// final sprite both use.
	/// </summary>
	const int siBroken = 0;
	const int siNorm = 1;
	
	public dRes[] Repair;
	public float repairTime;
	/// <summary>
	/// Number of dance periods, each dropping one resource, before the festival ends.
	/// </summary>
	public int states;
	/// <summary>
	/// Seconds per dance period with a full crew.
	/// </summary>
	public float timeForMaxWorkersIn;

	public tk2dSprite spriteOver;
    // graphic
    public SelectedObj selected;
	public arcProgress progress;
	public ParticleSystem psBuild;
	public ParticleSystem psLight; // карнавал
	public ParticleSystem psNote; // опять таки карнавал
	float progr;
	
	//workers
	bool isDancing;
	int workersIn;
	int acceptedWorkers;
	/// <summary>
	/// Set to 1 / maxWorkers so that a full crew advances the dance timer in real time.
	/// </summary>
	float kTimePerWorker;
	
	/// <summary>
	/// Periods completed so far; reaching states ends the festival.
	/// </summary>
	int curState;
	
	/// <summary>
	/// Build crew arrivals, compared against Repair[0].count.
	/// </summary>
	int workersCome;

	tk2dSpriteAnimator anim;
	protected override void MyStart () {
		objState = TE.GameObjState.broken;
		objType = TE.GameObjType.festival;
		anim = GetComponent<tk2dSpriteAnimator>();
		sprite.spriteId = siBroken;
		spriteOver.spriteId = siNorm;
		kTimePerWorker = 1f / place.maxWorkers;
		
		curState = 0;
		if (!IsWayClear) {
			actionIcon.ShowIcon();
		}
	}
	
	// Update is called once per frame
	protected override void MyUpdate() {
		if (objState == TE.GameObjState.normal) {
				if (isDancing) {
					// With maxWorkers 4, two dancers and timeForMaxWorkersIn 10, the timer gains
					// 0.5 per second, so a resource drops every 20 s.
					timer += dMain.dt * workersIn * kTimePerWorker;
					if (timer >= timeForMaxWorkersIn) {
						timer = 0f;
						curState++;
						
						// Each period drops one SpecRes1 50 units below the festival.
						G.Drop.Drop(dRes.ResType.SpecRes1, 1, transf.position - new Vector3(0f,50f,0f), 0, false);
						progr = (float)curState/(float)states;
						SetProgress();
						
						if (curState >= states) {
							LeaveWorker(true);
							
							CallBackGI(99, MiddleGI.btnMouseAction_t.none, Vector3.zero);
							G.GI.SetCallBack(null);
							G.GI.SetMode(TE.GameObjType.none, TE.GameObjState.none);
							progress.Hide();
						}
					}
			}
		} else if ((objState == TE.GameObjState.process) && !(waitForWorker) && timer < repairTime) {
			timer += dMain.dt;
			progr = timer/repairTime;
			if (progr>1f) {progr = 1f;}
			
			SetProgress();
			// The built sprite fades in with progress, and the broken one fades out only when
			// GameConst.hideOld is set.
			if (GameConst.hideOld) {sprite.color = new Color(1f, 1f, 1f, 1f-progr);}
			spriteOver.color = new Color(1f, 1f, 1f, progr);
			if (timer >= repairTime) {
				// Releases the build crew through place, since this class's LeaveWorker does
				// nothing while acceptedWorkers is still zero during building.
				place.LeaveWorker(true);
                progress.Hide();
				objState = TE.GameObjState.normal;
                spriteOver.renderer.enabled = false;
				sprite.spriteId = siNorm;
				sprite.color = new Color(1f, 1f, 1f, 1f);
				if (psBuild != null) {psBuild.Stop();}
				SetGIMode ();
				Effect.Instance.Play(Effect.sn.buildingFinish);
				timer = 0f;
				// Resets the timer and progress so the dance phase starts from zero.
				progr = 0f;
				progress.SetProgress(progr);
			}
		}
		if (focus) {
			if (objState == TE.GameObjState.broken) {
				G.GI.Buttons[0].Enable = GameRes.Instance.HaveResources(Repair);
			} else if (objState == TE.GameObjState.normal) {
				bool hireOK = false;
				bool leaveOK = false;
				// Hiring is allowed while a dance point is free and the invite cost is affordable;
				// dismissing is allowed while anyone is hired.
				if (acceptedWorkers < place.maxWorkers) {
					hireOK = GameRes.Instance.HaveResources(dRes.Invite);
				}
				if (acceptedWorkers > 0) {
					leaveOK = true;
				}
				G.GI.Buttons[0].Enable = hireOK;
				G.GI.Buttons[1].Enable = leaveOK;
			}
		}
	} // void Update
	
	#region TapControls
	protected override void MyMouseEnter() {
	}
	
	protected override void MyMouseLeave() {
	}
	
	protected override void MyMouseHover() {
	}
	
	protected override void MyMouseClickDown() {
		if (curState < states) {
			// если объект уже выбран, то в GI мы и так окажемся
			if (!focus) {
                selected.Show();
				focus = true;
				SetGIMode();
			}

            dMain.isMouseClickDown = false;
		}
	}

	protected override void MyWayIsClear () {
		SetGIMode ();
		actionIcon.HideIcon(false);
	}
	#endregion
	
	protected override void MyProcessMess(DMove worker, MessTypes mess) {
		if (mess == MessTypes.workerCame) {
			if (objState == TE.GameObjState.process) {
				workersCome++;
				// Earlier arrivals wait in an idle animation; when the last one arrives, the whole
				// crew turns and starts building together.
				if (workersCome == Repair[0].count) {
					for (int qi = 0; qi < place.idList.Length; ++qi) {
						if (place.idList[qi] != -1) {
							 G.Work.Workers[place.idList[qi]].gnome.PlayAnim(TE.anim_t.build);
							 G.Work.Workers[place.idList[qi]].SetFaceDir();
						}
					}
					waitForWorker = false;
					spriteOver.renderer.enabled = true;
					spriteOver.color = new Color(1f, 1f, 1f, 0f);
					if (focus) {
						G.GI.Buttons[0].Visible = false;
						G.GI.SetHintTextToEmpty();
					}
					if (psBuild != null) {psBuild.Play();}
				} else {
					worker.gnome.PlayAnim(TE.anim_t.wait);
				}
			} else if (objState == TE.GameObjState.normal) {
				// Counts arrived dancers; the first arrival starts the animation, particles and
				// looping sound and pauses the music.
				workersIn++;
				if (!isDancing) {
					isDancing = true;
					anim.Play();
					psLight.Play();
					psNote.Play();
					// A source kept from an earlier muted stop is reused by raising its volume
					// again.
					if (audioSourceId == -1) {
						audioSourceId = Effect.Instance.Play(Effect.sn.dance, true);
					} else {
						Effect.Instance.SetSourceVolume(audioSourceId, 1f);
					}
					Music.Instance.Pause();
				}
			}
		}
	}
	
	void SetGIMode() {
		if (focus) {
			G.GI.SetCallBack(CallBackGI);
			G.GI.SetObstacle(place.obstacleOnTheWay);
			G.GI.SetMode(objType, objState);
			
			if (objState == TE.GameObjState.process) {
				G.GI.IconSpriteId = 134;
				G.GI.Buttons[0].Visible = waitForWorker;
				if (waitForWorker) {
					G.GI.Buttons[0].Enable = true;	
				}
			}
			
			if (objState == TE.GameObjState.normal) {
				 G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
			}
		}
	}
	
	void SetProgress() {
		progress.SetProgress(progr);
		if (focus) {
			G.GI.SetProgress(progr);
		}
	}
	
	void LeaveWorker(bool all) {
		if (acceptedWorkers > 0) {
			place.GoBackWorker(all);
			// The arrived count is reduced only when every accepted dancer has already arrived, or
			// when everyone is dismissed.
			if (all || acceptedWorkers == workersIn) {
				workersIn--;
				if (all) {workersIn = 0;}
				if (workersIn == 0) {
					anim.Stop();
					psLight.Stop();
					psNote.Stop();
					if (audioSourceId != -1) {
						if (isDancing) {
							// Dismissing everyone stops the loop, while dismissing the last single
							// dancer only mutes it so the next arrival can turn the volume back
							// up.
							if (all) {
								Effect.Instance.Stop(audioSourceId);
							} else {
								Effect.Instance.SetSourceVolume(audioSourceId, 0f);
							}
							Music.Instance.Resume();
						} else {
							Effect.Instance.Stop(audioSourceId);
							audioSourceId = -1;
						}
					} 
					isDancing = false;
				}
			}
			acceptedWorkers--;
			// Dismissing everyone zeroes both counters regardless of their previous values.
			if (all) {acceptedWorkers = 0;}
		}
	}
	
	void SetGIHintText(int btn) {
		if (objState == TE.GameObjState.broken) {
			if (btn == 0) {G.GI.SetHintText(btn);}
		} else if (objState == TE.GameObjState.normal) {
			if (btn == 0) {
				if (acceptedWorkers < place.maxWorkers) {
					G.GI.SetHintText(btn);	
				} else {
					G.GI.SetHintText(Lang.GetText(450));
				}
			} else if (btn == 1) {
				G.GI.SetHintText(btn);	
			}
		} else if (objState == TE.GameObjState.process) {
			if (btn == 0 && waitForWorker) {G.GI.SetHintText(btn);}
		}
	}
	
	#region гуй

	void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos) {
		
		if (mouseAction == MiddleGI.btnMouseAction_t.enter) {
			if ((objState == TE.GameObjState.broken) && btn == 0) {
                G.GI.scroll.ShowScroll(pos, Repair);
			} else if (objState == TE.GameObjState.normal && acceptedWorkers < place.maxWorkers && btn == 0) {
                G.GI.scroll.ShowScroll(pos, dRes.Invite);
			}
		}
		
		SetGIHintText(btn);
		
		
		bool leftClick = (mouseAction == MiddleGI.btnMouseAction_t.clickDown);

		if (btn == 99) { // закрыть окошко
			focus = false;
            selected.Hide();
			G.GI.SetWorkersInBuild(0,0);
			// Closing the panel also clears its worker display and the panel's no-resources flag.
			G.GI.mineNoRes = false;
			
			return;
		}
		if (objState == TE.GameObjState.process) {
			// Cancelling before the crew has assembled refunds Repair, recalls the workers and
			// returns the festival to broken.
			if (btn == 0 && leftClick) { // отменить  readyStateWorks
				waitForWorker = false;
				objState = TE.GameObjState.broken;
				GameRes.Instance.AddResources(Repair);
				place.GoBackWorker(true);
				SetGIMode();
				progress.Hide();
			}
			return;
		}
		if (objState == TE.GameObjState.broken) {
			if (btn == 0 && leftClick) { // развернуть//собрать фестиваль
				// The build crew size comes from Repair[0].count, and the crew stands at points 0
				// through 4.
				place.NeedWorkers = Repair[0].count;
				place.pointsID = new int[]{0,1,2,3,4};
				if (place.SendWorker(TE.anim_t.build, -1)) {
					UnPauseGame();
					objState = TE.GameObjState.process;
					waitForWorker = true;
					GameRes.Instance.UseResources(Repair);
					timer = 0f;
					progr = 0f;
					progress.Show(134);
					SetGIMode();
					SetProgress();
					workersCome = 0;
				}
			}
			return;
		}
		if (objState == TE.GameObjState.normal && leftClick) {
			if (btn == 0) {
                place.NeedWorkers = 1;
				place.pointsID = new int[1]; // из-за ссылки будет 1 элемент!
				// Each dancer goes to the point matching its hire order, and the counters change
				// only if the dispatch succeeded.
				place.pointsID[0] = acceptedWorkers;
				if (place.SendWorker(TE.anim_t.dancing, -1)) {
					acceptedWorkers++;
					G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
					if (acceptedWorkers >= place.maxWorkers) {
						G.GI.scroll.Hide();
					}
					if (acceptedWorkers == 1) {
						// The first dancer reveals the dance progress arc.
						progress.Show(154);
					}
				}
			}
			if (btn == 1) {
				// Dismisses one dancer.
				LeaveWorker(false);
				G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
			}
		}
	}
	#endregion
}
