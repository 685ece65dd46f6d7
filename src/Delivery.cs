/*
 * Drives a delivery site where hired workers shuttle loads between pickup and drop-off points
 * until needItems have been delivered. A trolley has boxes carried away; a stone pit is filled by
 * wheelbarrow. Each hire claims the next deliveryState slot, and that slot's ProcessMess goes to
 * the mover, so arrivals come back through WorkerCome and advance the slot's phase. MyUpdate then
 * runs the timed pick-up and put-down phases for every slot and sends each worker on its next leg.
 * Slots fill in index order and are freed from the highest index down, so acceptedWorkers is
 * always the next free slot.
 */
using System;
using CustomUtil;

using UnityEngine;

public class Delivery : Base {
	
	public enum deliveyType {trolley, stonePit}
	public deliveyType delType;
	
	/// <summary>
	/// Total deliveries required; the site completes when producedItems reaches this value.
	/// </summary>
	public int needItems;

	public float getTime;
	public float putTime;
	/// <summary>
	/// Sprite ids for successive stages; the stone pit treats its length minus one as the number of
	/// stages.
	/// </summary>
	public int[] sprIdState;
	
	public float workerDelay; // задержка между выходами рабочих. (уберечь рабочих друг от друга?)
	// graphic
	public SelectedObj selected;
	public arcProgress progress;
	
	public tk2dSprite spriteToChange;
	public tk2dSprite sprOver; // указывает, куда засыпают песок. только для stonePit
	public tk2dSprite oneMoreSpr; // если мы резко перескочили уровень, то нужно показывать три спрайта (для stonePit)
	
	/// <summary>
	/// Number of occupied slots, which is also the index of the next free slot.
	/// </summary>
	int acceptedWorkers;
	/// <summary>
	/// Items fully put down; this drives the progress arc and completion.
	/// </summary>
	int producedItems;
	deliveryState[] workInfo;

	// трата времени...
	float dispatchTimer;
	CustomUtil.ChangeValueF alpha;
	
	/// <summary>
	/// Items picked up, including ones still in transit; the trolley picture follows this count.
	/// </summary>
	int itemsTake;
	
	/// <summary>
	/// Index of the stone pit stage already shown; it advances by at most one per delivery.
	/// </summary>
	int sprState;

	protected override void MyStart() {
		if (delType == deliveyType.trolley) {objType = TE.GameObjType.trolley;}
		else if (delType == deliveyType.stonePit) {objType = TE.GameObjType.stonePit;}
		objState = TE.GameObjState.normal;
		acceptedWorkers = 0;
		producedItems = 0;
		
		sprState = 0;
		if (objType == TE.GameObjType.stonePit) {
			// alpha exists only for the stone pit, so every use of it is guarded by that type.
			alpha = new ChangeValueF(1f, SetAlpha);
			alpha.OnComplete = OnChangeAlphaComplete;
			alpha.Value = 0f;
		}
		// Creates one slot per possible worker. The node setup below reads place.ExtraPoints up to
		// index maxWorkers, so that list needs maxWorkers + 1 entries.
		int slotCount = place.maxWorkers;
		workInfo = new deliveryState[slotCount];
		for (int qi = 0; qi < slotCount; ++qi) {
			workInfo[qi] = new deliveryState();
			workInfo[qi].myId = qi;
			workInfo[qi].state = deliveryState.states.empty;
			workInfo[qi].workerId = -1;
			
			workInfo[qi].callBackInt = WorkerCome;
			workInfo[qi].timer = 0f;
			// In the stone pit every slot picks up at ExtraPoints[0] and drops at its own point
			// qi+1. In the trolley each slot picks up at its own point qi, and all slots drop at
			// ExtraPoints[slotCount]. For example, with maxWorkers 2 the pit slots use base 0 with
			// targets 1 and 2, while the trolley slots use bases 0 and 1 with target 2.
			if (objType == TE.GameObjType.stonePit) {
				workInfo[qi].baseNode = place.ExtraPoints[0].idPoint; // знач следующей точки (от камня) не меняем
				workInfo[qi].targNode = place.ExtraPoints[qi+1].idPoint;
			} else if (objType == TE.GameObjType.trolley) {
				workInfo[qi].baseNode = place.ExtraPoints[qi].idPoint;
				workInfo[qi].targNode = place.ExtraPoints[slotCount].idPoint; // знач точки очереди не меняем
			}
		}
		if (!IsWayClear) {
			actionIcon.ShowIcon();
		}
	}
	
	protected override void MyUpdate() {
		// Only the stone pit ever sets dispatchTimer positive, spacing successive departures by
		// workerDelay; for the trolley it stays at zero or below.
		if (dispatchTimer > 0f) {
			dispatchTimer -= dMain.dt;
		}
		if (objType == TE.GameObjType.stonePit) {
			alpha.UpdateVal(dMain.npDt);
		}
		
		if (acceptedWorkers > 0) {
			for (int wii = 0; wii < workInfo.Length; ++wii) {
				if (workInfo[wii].state == deliveryState.states.getItem) {
					workInfo[wii].timer += dMain.dt;
					// A worker whose pick-up time has elapsed still waits while another stone pit
					// worker has only just left.
					if (workInfo[wii].timer>=getTime && dispatchTimer <= 0f) {
						// drop item.
						if (delType == deliveyType.stonePit) {
							dispatchTimer = workerDelay;
						}
						itemsTake++;
						if (delType == deliveyType.trolley) {
							G.Work.SendWorker(G.Work.Workers[workInfo[wii].workerId], workInfo[wii].targNode, TE.anim_t.none, TE.anim_t.boxRun, workInfo[wii].ProcessMess);						
						} else {
							G.Work.SendWorker(G.Work.Workers[workInfo[wii].workerId], workInfo[wii].targNode, TE.anim_t.wheelBarrowDown, TE.anim_t.wheelBarrowRun, workInfo[wii].ProcessMess);						
						}
						workInfo[wii].state = deliveryState.states.goToBasement;
						if (delType == deliveyType.trolley) {
							// The trolley picture shrinks with items taken, while the pit picture
							// below grows with items delivered.
							SetTargetSpriteByProgress(itemsTake);
						}
					}
				} else if (workInfo[wii].state == deliveryState.states.putItem) {
					workInfo[wii].timer += dMain.dt;
					if (workInfo[wii].timer>=putTime) {
						producedItems++;
						SetProgress();
						if (delType == deliveyType.stonePit) {
							SetTargetSpriteByProgress(producedItems);	
						}
						
						// After the last delivery all workers leave and the panel closes;
						// MyMouseClickDown then refuses selection because producedItems is no
						// longer below needItems.
						if (producedItems >= needItems) {
							LeaveWorker(true);
							CallBackGI(99, MiddleGI.btnMouseAction_t.none, Vector3.zero);
							G.GI.SetCallBack(null);
							G.GI.SetMode(TE.GameObjType.none, TE.GameObjState.none);
							if (objType == TE.GameObjType.trolley) {
								TaskMan.Instance.AddInfoTask(TaskMan.TaskType.deliverBoxes, 1);	
							} else if (objType == TE.GameObjType.stonePit) {
								TaskMan.Instance.AddInfoTask(TaskMan.TaskType.fillHole, 1);	
							}
						} else {
							if (delType == deliveyType.trolley) {
								G.Work.SendWorker(G.Work.Workers[workInfo[wii].workerId], workInfo[wii].baseNode, TE.anim_t.pickupBox, workInfo[wii].ProcessMess);
							} else if (delType == deliveyType.stonePit) {
								G.Work.SendWorker(G.Work.Workers[workInfo[wii].workerId], workInfo[wii].baseNode, TE.anim_t.none, TE.anim_t.wheelBarrowRunEmpty, workInfo[wii].ProcessMess);
							}
							// Sends the worker back to its pickup point, restarting the cycle at
							// the arrival handled by WorkerCome.
							workInfo[wii].state = deliveryState.states.goToItems;
						}						
					}
				}
			}
		}
		if (focus && objState == TE.GameObjState.normal) {
			bool hireOK = false;
			bool leaveOK = false;
			// Hiring is allowed while a slot is free and the invite cost is affordable; dismissing
			// is allowed while anyone is hired.
			if (acceptedWorkers < place.maxWorkers) {
				hireOK = GameRes.Instance.HaveResources(dRes.Invite);
			}
			if (acceptedWorkers > 0) {
				leaveOK = true;
			}
			G.GI.Buttons[0].Enable = hireOK;
			G.GI.Buttons[1].Enable = leaveOK;
		}
	} // void Update
	
	protected override void MyMouseEnter() {}
	protected override void MyMouseLeave() {}
	protected override void MyMouseHover() {}
	
	protected override void MyMouseClickDown() {
		if (producedItems < needItems) {
			// если объект уже выбран, то в GI мы и так окажемся
			if (!focus) {
				selected.Show();
				focus = true;
				SetGIMode();
			}
			
			dMain.isMouseClickDown = false;
		}
	}

	protected override void MyWayIsClear() {
		SetGIMode ();
		actionIcon.HideIcon(false);
	}
	
	protected override void MyProcessMess(DMove worker, MessTypes mess) {
	}

	
	void SetGIMode() {
		if (focus) {
			G.GI.SetCallBack(CallBackGI);
			if (objType == TE.GameObjType.stonePit) {
				G.GI.SetObstacle(place.obstacleOnTheWay, 514);
			} else if (objType == TE.GameObjType.trolley) {
				G.GI.SetObstacle(place.obstacleOnTheWay);
			}
			G.GI.SetMode(objType, objState);

			if (objState == TE.GameObjState.normal) {
                G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
			}
		}
	}
	
	void SetProgress() {
		// For example, 3 of 10 delivered gives an arc of 0.3.
		progress.SetProgress((float)producedItems/(float)needItems);
	}

	
	// новый метод для выбора картинки
	void SetTargetSpriteByProgress(int curItems) {
		float proc = (float)curItems/(float)needItems;
		if (objType == TE.GameObjType.stonePit) {
			// With 5 sprite ids and needItems 4, each delivery raises reqSprState by one: 1 item
			// gives 0.25 × 4 = 1.
			int reqSprState = (int)(proc * (sprIdState.Length-1));
			// The stage steps forward once per call even if reqSprState jumped further. The last
			// finished stage moves to spriteToChange, the previous one to oneMoreSpr, and the next
			// stage appears in the fading overlay.
			if (reqSprState > sprState) {
				if (sprState == 1) {
					spriteToChange.renderer.enabled = true;
				}
				if (sprState > 1) {
					oneMoreSpr.renderer.enabled = true;
					oneMoreSpr.spriteId = sprIdState[sprState-1];
				}
				spriteToChange.spriteId = sprIdState[sprState]; 
				sprState++;
				sprOver.spriteId = sprIdState[sprState];
				
				//спрайт окончится переводом.показать следующий
				//если мы перешли на спрайт три сразу после заполнения первого... то не меняем, а добавляем множества.
				if (sprState == 1) {
					sprOver.renderer.enabled = true;
				}
				// Each new stage fades the overlay in from fully transparent.
				alpha.Value = 0f;
				alpha.Change(1f);
			}
		} else if (objType == TE.GameObjType.trolley) {
			spriteToChange.spriteId = CustomUtil.Stuff.GetNumByProgress(proc, sprIdState);
		}
	}
	
	// graphic
	void SetAlpha(float val) {
		sprOver.color = new Color(1f, 1f, 1f, val);
	}
	
	void OnChangeAlphaComplete() {
	}
	
	
	
	// когда работник приходит.
	void WorkerCome(int wii) {
		// Resets the phase timer on arrival so that getTime and putTime are measured from that
		// moment; arrivals in any other phase are ignored.
		if (workInfo[wii].state == deliveryState.states.goToItems) {
			workInfo[wii].state = deliveryState.states.getItem;
			workInfo[wii].timer = 0f;
		} else if (workInfo[wii].state == deliveryState.states.goToBasement) {
			workInfo[wii].state = deliveryState.states.putItem;
			workInfo[wii].timer = 0f;
		}
	}
	
	void LeaveWorker(bool all) {
		if (acceptedWorkers > 0) {
			// The place recalls one worker or all of them, and the matching slots are then freed
			// from the highest index down.
			place.GoBackWorker(all);
			while (acceptedWorkers > 0) {
				acceptedWorkers--;
				workInfo[acceptedWorkers].workerId = -1;
				// A worker dismissed while carrying a load gives that item back to the taken
				// count, since the item will never be put down.
				if (workInfo[acceptedWorkers].state == deliveryState.states.goToBasement) {itemsTake--;}
				workInfo[acceptedWorkers].state = deliveryState.states.empty;
				if (!all) {break;} // выходим сразу если isAll=false
			}
			if (acceptedWorkers == 0) {
				progress.Hide();
				if (audioSourceId > -1) {
					Effect.Instance.Stop(audioSourceId);
					audioSourceId = -1;
				}
			}
		}
	}
	
	void SetGIHintText(int btn) {
		if (objState == TE.GameObjState.normal) {
			if (btn == 0) {
				// Once every slot is taken, the hire button shows a different localized hint.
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
	#region гуй
	void CallBackGI(int btn, MiddleGI.btnMouseAction_t mouseAction, Vector3 pos) {
		
		if (mouseAction == MiddleGI.btnMouseAction_t.enter && objState == TE.GameObjState.normal
		 && acceptedWorkers < place.maxWorkers && btn == 0) {
				G.GI.scroll.ShowScroll(pos, dRes.Invite);
		}
		SetGIHintText(btn);
		
		
		bool leftClick = (mouseAction == MiddleGI.btnMouseAction_t.clickDown);

		if (btn == 99) { // закрыть окошко
			focus = false;
			selected.Hide();
			// Closing the panel also clears its worker counter display.
			G.GI.SetWorkersInBuild(0,0);
			
			return;
		}
		if (objState == TE.GameObjState.normal && leftClick) {
			if (btn == 0) {
				// Each hire dispatches a single worker into slot acceptedWorkers, and that slot's
				// ProcessMess receives the arrival.
				place.NeedWorkers = 1;
				if (delType == deliveyType.trolley) {
					place.SendWorker(TE.anim_t.pickupBox, workInfo[acceptedWorkers].baseNode, workInfo[acceptedWorkers].ProcessMess);
				} else {
					place.SendWorker(TE.anim_t.none, workInfo[acceptedWorkers].baseNode, workInfo[acceptedWorkers].ProcessMess);
				}
				UnPauseGame();
				// Slot i takes its worker id from place.idList[i].
				workInfo[acceptedWorkers].workerId = place.idList[acceptedWorkers];
				workInfo[acceptedWorkers].state = deliveryState.states.goToItems;
				acceptedWorkers++;
				if (acceptedWorkers == 1) {
					dispatchTimer = 0f; // обнулить таймер задержки!
					if (delType == deliveyType.stonePit) {
						// The first hire also reveals the progress arc for this site type.
						progress.Show(152);	
					} else if (delType == deliveyType.trolley) {
						progress.Show(150);	
					}
					SetProgress();
				}
                G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
				// Hides the cost tooltip once no further hire is possible.
				if (acceptedWorkers >= place.maxWorkers) {
					G.GI.scroll.Hide();
				}
			}
			if (btn == 1) {
				// Releases only the highest-numbered slot.
				LeaveWorker(false);
				G.GI.SetWorkersInBuild(place.WorkersIn, place.maxWorkers);
			}
		}
	}
	#endregion
}
/// <summary>
/// Per-slot record for Delivery holding the pickup and drop nodes, the current phase, the worker id
/// and a phase timer. ProcessMess is the slot's message callback: it forwards arrivals to
/// callBackInt with myId, and on someAction it pushes the timer to 99999, so the current phase ends
/// on the next update whenever getTime or putTime is below that.
/// </summary>
[Serializable]
public class deliveryState {
	public System.Action<int> callBackInt;
	public enum states {empty, goToItems, getItem, goToBasement, putItem}; // для Delivery...
	public states state;
	
	public int workerId;
	public int myId;
	public float timer;
	public int baseNode;
	public int targNode;
	
	public void ProcessMess (DMove worker, Base.MessTypes mess) {
		switch (mess) {
			case Base.MessTypes.workerCame:
				callBackInt(myId);
			break;
			case Base.MessTypes.someAction:
				timer = 99999;
			break;
		}
	}
}
