/*
 * Makes one tree in a group. When GoToCut is called, a worker is sent through place with
 * callbacks. workerCame starts a four-second cut, and each someAction hit plays the chop animation
 * and, on the first hit, starts the snow particles. FinishWork drops AddWood, switches to the
 * stump sprite and calls back the owner. The tree draws its own mesh with a property block, and
 * its tint applies only while it is standing.
 */
using UnityEngine;

public class TreeForCut : Base 
{
	const float timeToClean = 4f;
	public enum TreeState_t {stay, cutDown, cut};
	[HideInInspector]
	public TreeState_t State;
	
	public int AddWood;//сколько древесины дроп
	
	[HideInInspector]
	public System.Action callBackFinishCut;
	public System.Action callBackComeToCut;
		
	int siStump;//спрайт пня
	
	public tk2dSprite snowSprite;
	public ParticleSystem snowParticle;
	
	int hitCnt;
	
	Mesh mesh;
	Material mat;
	MaterialPropertyBlock matProperty;
	MeshRenderer rend;
	
	Animation animTreeCut;
	
	public float alphaSpeed = 3f;
	float alpha;

	public dAllRes GetProfit()
	{
		dAllRes res=new dAllRes();
		res.wood=AddWood;
		return res;
	}

	public DPlace Place
	{
		get { return place; }
	}

	/// <summary>
	/// Once cutting starts, tint requests reset the sprite to opaque white, so the group fade no
	/// longer reaches this tree.
	/// </summary>
	public Color Col
	{
		set {
			if(State == TreeState_t.stay) sprite.color = value;
			else sprite.color = new Color(1f, 1f, 1f, 1f);
		}
	}

	public float MultColor
	{
		set {
			matProperty.Clear();
			if(State == TreeState_t.stay) matProperty.AddFloat("_MultColor", value);
			else matProperty.AddFloat("_MultColor", 1f);
		}
	}

	public bool MouseHover
	{
		get { return mT.IsHover; }
	}

	public bool GoToCut(System.Action call, System.Action callCome)
	{
		callBackFinishCut = call;
		callBackComeToCut = callCome;
		
		// Both callbacks are stored before the send, because ProcessMess invokes them without null
		// checks.
		return place.SendWorker(TE.anim_t.cut, -1, ProcessMess);
	}
	
	public void ProcessMess(DMove worker, Base.MessTypes mess)
	{
		switch(mess)
		{
		case Base.MessTypes.workerCame:
			State = TreeState_t.cut;
			timer = 0;
			callBackComeToCut();
			break;
		case Base.MessTypes.someAction:
			animTreeCut.Play("Tree_Elka_1_srub");
			
			// The snow particles start only on the first hit. Later hits only replay the chop
			// animation.
			if(hitCnt == 0)
			{
				if(snowSprite != null && snowParticle != null)
				{
					snowParticle.Play();
				}
			}
			
			++hitCnt;
			break;
		}
	}

	protected override void MyStart()
	{
		objType = TE.GameObjType.tree;
		
		place.SendMess = ProcessMess;
		
		animTreeCut = GetComponent<Animation>();
		
		mesh = sprite.mesh;
		rend = GetComponent<MeshRenderer>();
		mat = rend.material;
		matProperty = new MaterialPropertyBlock();
		rend.enabled = false;
		
		State = TreeState_t.stay;
		
		hitCnt = 0;
		alpha = 1f;
		
		int si = sprite.spriteId;
		// Each listed trunk sprite id chooses its own snow overlay sprite and a shared stump id.
		// Other trunk ids leave siStump at its default.
		if(si == 71 || si == 28 || si == 59 || si == 29 || si == 61 || si == 57 || si == 56 ||
		  si == 70 || si == 58 || si == 72)
		{
			if(snowSprite != null)
			{
				if(si == 71)
					snowSprite.spriteId = 177;
				if(si == 28)
					snowSprite.spriteId = 175;
				if(si == 59)
					snowSprite.spriteId = 176;
				if(si == 29)
					snowSprite.spriteId = 168;
				if(si == 61)
					snowSprite.spriteId = 174;
				if(si == 57)
					snowSprite.spriteId = 172;
				if(si == 56)
					snowSprite.spriteId = 170;
				if(si == 70)
					snowSprite.spriteId = 169;
				if(si == 58)
					snowSprite.spriteId = 173;
				if(si == 72)
					snowSprite.spriteId = 171;
			}
			
			siStump = 60;
		}
		else if(si == 149 || si == 150 || si == 141 || si == 151 || si == 148 || si == 144
				|| si == 147 || si == 145 || si == 142 || si == 146)
		{
			siStump = 143;
		}
	}

	protected override void MyUpdate()
	{
		if(State == TreeState_t.cut)
		{
			timer += dMain.dt;
			if(timer >= timeToClean)
				FinishWork();
				
			// After the first hit the snow overlay fades. With alphaSpeed 3 it goes from 1 to 0 in
			// about a third of a second, clamped at 0.
			if(snowSprite != null && hitCnt > 0 && alpha > 0)
			{
				alpha -= dMain.dt * alphaSpeed;
				if(alpha < 0)
					alpha = 0;
				snowSprite.color = new Color(snowSprite.color.r, snowSprite.color.g, snowSprite.color.b, alpha);
			}
		}
	}

	protected override void MyUpdateNoDepentClickable()
	{
		Graphics.DrawMesh(mesh, transf.position, transf.rotation, mat, 0, null, 0, matProperty);
	}
	
	void FinishWork()
	{
		G.Drop.Drop(dRes.ResType.Wood, AddWood, new Vector3(transf.position.x, transf.position.y-20, 0), 0, false);
		// AddWood is zeroed so that Trees no longer chooses this tree to cut.
		AddWood = 0;
		State = TreeState_t.cutDown;
		place.LeaveWorker(true);
		
		sprite.spriteId = siStump;
		
		Achieve.AddInfo(Achieve.Types.trees,1);
		
		callBackFinishCut();
	}
}
