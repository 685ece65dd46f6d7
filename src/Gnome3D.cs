/*
 * Drives one animated gnome model: it builds the model, attaches its tools and effects, and
 * reports animation timing back to a caller. Init has to run first. It instantiates a prefab
 * chosen by LevelInfo season, adds the clips, finds the shadow and hand bones by path, attaches
 * the two axe particle systems and the nine tools, and leaves the gnome hidden. PlayAnim maps a
 * TE.anim_t value to clips and a held tool. MyUpdate is not a Unity message and has to be called
 * by its owner each frame; it moves the shadow and calls AnimEvent at set points of the work loops
 * or when one-shot clips finish.
 */
using UnityEngine;

public class Gnome3D : MonoBehaviour
{
    /// <summary>
    /// Layer number given to this object and to every tool instance.
    /// </summary>
    public const int gnomeLayer = 8;

    /// <summary>
    /// Invoked from MyUpdate without a null check, so AnimEvent must be assigned before any
    /// animation that raises events is played.
    /// </summary>
    public delegate void CallBackAnimEvent(animEvents_t animEvent);
    public enum tools_t
    {
        none = 0,
        axe = 1,
        bigaxe = 2,
        hammer = 3,
        bighammer = 4,
        pick = 5,
        shovel = 6,
        bucket = 7,
        box = 8,
        wheelbarrow = 9
    };

    public enum animEvents_t
    {
        none = 0,
        animEvent = 1,      //событие анимации отдельной анимации
        animComplete = 2,   //завершение одной анимации
        idleComplete = 3    //завершение цикла анимации для Idle
    };

    public AnimationClip[] clips;
    //Prefabs
    public GameObject gnomePrefab;
    public GameObject minerPrefab;
    public GameObject winterPrefab;
    public GameObject shadowPrefab;
    public GnomeTool axe;
    public GnomeTool bigAxe;
    public GnomeTool hammer;
    public GnomeTool bighammer;
    public GnomeTool pick;
    public GnomeTool shovel;
    public GnomeTool bucket;
    public GnomeTool box;
    public GnomeTool wheelBarrow;
    public ParticleSystem psAxePrefab;
    public ParticleSystem psBigAxePrefab;
    //---------
    public Transform boneForTools;
    public Transform boneForShadow;
    public ParticleSystem psAxe;
    public ParticleSystem psBigAxe;
    [HideInInspector] public Transform transf;
    [HideInInspector] public SkinnedMeshRenderer rend;
    [HideInInspector] public Animation anim;
    public CallBackAnimEvent AnimEvent;
    /// <summary>
    /// One-shot guards for the hit event and the particle burst in each work cycle. PlayAnim clears
    /// both, and MyUpdate clears them when it rewinds the loop.
    /// </summary>
    public bool useAnimEvent = false;
    public bool useAnimEvent2 = false;
    public float normTime;
    GameObject gnomeGO;
    GameObject shadowGO;
    GnomeTool usedTool;
    TE.anim_t curAnim;
    AnimationState animState;
    DanceStatesCtrl danceCtrl;
    DanceStatesCtrl.GetString GetNextDanceAnimName;
    MeshRenderer shadowRend;
    Transform shadowTransf;
    bool visible;
    float timerIdle;
    /// <summary>
    /// Seconds of idle before idleComplete may fire. It is checked only when an idle clip ends, so
    /// the real time can be longer.
    /// </summary>
    const float idleTime = 3.0f;
    const bool idleFace = true;

    public void SetYRot(float anglRad)
    {
        // Takes radians and converts them to degrees. X is kept and Z is forced to 0, so PI turns
        // the model to 180 degrees on Y.
        Quaternion quat= transf.rotation;
        quat.eulerAngles = new Vector3(quat.eulerAngles.x, anglRad * Mathf.Rad2Deg, 0);
        transf.rotation = quat;
    }

    public bool Visible
    {
        // Write-only. Both renderers are set, so Init must assign rend and shadowRend before the
        // first use. Hiding drops the held tool; showing again does not bring it back until the
        // next PlayAnim.
        set
        {
            visible = value;
            rend.enabled = visible;
            shadowRend.enabled = visible;
            if (!visible)
                SelectTool(null);
        }
    }

    public void PlayAnim(TE.anim_t type)
    {
        // Every case picks the tool first. Work cases play a start clip and queue the loop clip,
        // then keep that queued state in animState so MyUpdate can read its normalized time. Other
        // cases leave animState as it was.
        switch (type)
        {
            case TE.anim_t.run:
                SelectTool(null);
                anim.Play("run");
                // A random start offset means gnomes that start running together are out of step.
                // The same is done for walk and firepost.
                anim["run"].time = Random.Range(0f, 0.667f);
                break;
            case TE.anim_t.walk:
                SelectTool(null);
                anim.Play("walk");
                anim["walk"].time = Random.Range(0f, 0.8f);
                break;
            case TE.anim_t.gather:
                SelectTool(null);
                anim.Play("harvest");
                break;
            case TE.anim_t.cut:
                SelectTool(axe);
                anim.Play("chop_wood_start");
                animState = anim.PlayQueued("chop_wood_tile");
                break;
            case TE.anim_t.hardcut:
                SelectTool(bigAxe);
                anim.Play("big_axe_start");
                animState = anim.PlayQueued("big_axe_tile");
                break;
            case TE.anim_t.build:
                SelectTool(hammer);
                anim.Play("build_start");
                animState = anim.PlayQueued("build_tile_down");
                break;
            case TE.anim_t.pickCry:
                SelectTool(pick);
                anim.Play("pick_start");
                animState = anim.PlayQueued("pick_tile");
                break;
            case TE.anim_t.pickGold:
                SelectTool(pick);
                anim.Play("pick_start");
                animState = anim.PlayQueued("pick_tile");
                break;
            case TE.anim_t.dismantling:
                SelectTool(bighammer);
                anim.Play("dismantling_start");
                animState = anim.PlayQueued("dismantling_tile");
                break;
            case TE.anim_t.openchest:
                SelectTool(null);
                anim.Play("open_chest");
                break;
            case TE.anim_t.getwater:
                SelectTool(bucket);
                anim.Play("bucket_valve");
                break;
            case TE.anim_t.bucketRun:
                SelectTool(bucket);
                anim.Play("bucket_run");
                break;
            case TE.anim_t.bucketRunEmpty:
                SelectTool(bucket);
                anim.Play("bucket_run_empty");
                break;
            case TE.anim_t.poliv:
                SelectTool(bucket);
                anim.Play("bucket_poliv");
                break;
            case TE.anim_t.idle:
                SelectTool(null);
                anim.Play(WA.idle[Random.Range(0, WA.idle.Length)]);
                SetYRot(Mathf.PI);
                // Only idle arms the timer. wait uses the same clips but loops them with no end
                // event.
                timerIdle = idleTime;
                break;
            case TE.anim_t.wait:
                SelectTool(null);
                anim.Play(WA.idle[Random.Range(0, WA.idle.Length)]);
                SetYRot(Mathf.PI);
                break;
            case TE.anim_t.talk:
                SelectTool(null);
                anim.Play("talk_start");
                animState = anim.PlayQueued("talk_tile");
                break;
            case TE.anim_t.dancing:
                SelectTool(null);
                anim.Play(WA.dance[Random.Range(0, WA.dance.Length)]);
                SetYRot(Mathf.PI);
                break;
            case TE.anim_t.boxRun:
                SelectTool(box);
                anim.Play("walk_box");
                break;
            case TE.anim_t.wheelBarrowRun:
                SelectTool(wheelBarrow);
                anim.Play("wheelbarrow_walk");
                // rend2 is the wheelbarrow's extra mesh. It is shown for the loaded run and the
                // put-down, and hidden for the empty run. SelectTool never turns it on, so these
                // cases must set it themselves.
                wheelBarrow.rend2.enabled = true;
                break;
            case TE.anim_t.wheelBarrowRunEmpty:
                SelectTool(wheelBarrow);
                wheelBarrow.rend2.enabled = false;
                anim.Play("wheelbarrow_walk");
                break;
            case TE.anim_t.wheelBarrowDown:
                SelectTool(wheelBarrow);
                wheelBarrow.rend2.enabled = true;
                anim.Play("wheelbarrow_down");
                break;
            case TE.anim_t.pickupBox:
                SelectTool(null);
                anim.Play("box_pickup");
                break;
            case TE.anim_t.firepost:
                SelectTool(null);
                anim.Play("firepost");
                anim["firepost"].time = Random.Range(0f, 0.5f);
                break;
        }
        // Clearing the guards and storing curAnim after the switch starts each new work loop with
        // both events still pending.
        useAnimEvent = false;
        useAnimEvent2 = false;
        curAnim = type;
    }

    public void StopAnim()
    {
        if(anim.isPlaying)
            anim.Stop();
    }

    public void SetRunSpeed(float speed)
    {
        // Changes only the run state's speed. PlayAnim does not reset it, so the value lasts
        // across later run plays.
        anim["run"].speed = speed;
    }

    public void SelectTool(GnomeTool newTool)
    {
        // Reselecting the held tool does nothing. This keeps a wheelbarrow rend2 state set by the
        // caller when switching between wheelbarrow animations.
        if (usedTool == newTool)
            return;
        if (usedTool != null)
        {
            // Hides the old tool, including the wheelbarrow's extra mesh, before the new tool's
            // main mesh is shown. Passing null leaves the hands empty.
            usedTool.rend.enabled = false;
            if (usedTool == wheelBarrow)
                wheelBarrow.rend2.enabled = false;
        }
        usedTool = newTool;
        if (usedTool != null)
            usedTool.rend.enabled = true;
    }

    public void Init(Vector3 pos)
    {
        //choose prefab
        if (LevelInfo.Instance.season == LevelInfo.seasonType.underGround)
            gnomeGO = Instantiate(minerPrefab, pos, Quaternion.identity) as GameObject;
        else
            if (LevelInfo.Instance.season == LevelInfo.seasonType.winter)
                gnomeGO = Instantiate(winterPrefab, pos, Quaternion.identity) as GameObject;
            else
                gnomeGO = Instantiate(gnomePrefab, pos, Quaternion.identity) as GameObject;
        //---
        transf = gnomeGO.GetComponent<Transform>();
        // Clips are added under their own names, and PlayAnim addresses them by those names.
        anim = gnomeGO.GetComponent<Animation>();
        transf.parent = this.transform;
        for (int i = 0; i < clips.Length; i++)
        {
            anim.AddClip(clips[i], clips[i].name);
        }
        //---
        boneForShadow = transf.FindChild("SheKPelvis001").Find("SheKSpine004");
        if (boneForShadow == null)
            Debug.Log("boneForShadow == null");
        //---
        boneForTools = boneForShadow.FindChild("SheKSpine005").FindChild("SheKSpine006").
            Find("SheKRibcage001").FindChild("SheKRArmCollarbone001").FindChild("SheKRArm003").FindChild("SheKRArm004").
            FindChild("SheKRArmPalm001").FindChild("SheKRArmDigit21").FindChild("Right_hand");
        if (boneForTools == null)
            Debug.Log("boneForTools == null");
        //---
        psAxe = Instantiate(psAxePrefab) as ParticleSystem;
        psBigAxe = Instantiate(psBigAxePrefab) as ParticleSystem;
        psAxe.transform.parent = transf;
        psBigAxe.transform.parent = transf;
        psAxe.transform.localPosition= new Vector3(-0.03296f, 0.06982f, 0.38867f);
        psBigAxe.transform.localPosition = new Vector3(0.06935f, -0.02246f, 0.40956f);
        //---------------
        shadowGO = Instantiate(shadowPrefab, transf.position, shadowPrefab.transform.rotation) as GameObject;
        shadowRend = shadowGO.GetComponent<MeshRenderer>();
        shadowTransf = shadowGO.GetComponent<Transform>();
        shadowTransf.parent = gnomeGO.transform;
        //---------------
        InitTool(axe);
        InitTool(bigAxe);
        InitTool(hammer);
        InitTool(bighammer);
        InitTool(pick);
        InitTool(shovel);
        InitTool(bucket);
        InitTool(box);
        InitTool(wheelBarrow);
        gameObject.layer = gnomeLayer;
        // Searches below this object, where the model was just parented, to find the skinned mesh.
        rend = GetComponentInChildren<SkinnedMeshRenderer>();
        // usedTool is nulled before Visible is set to false, so the setter's SelectTool(null)
        // returns at once. Visible needs rend and shadowRend, which are both set by this point.
        usedTool = null;
        Visible = false;
        animState = null;
        // Uses the four WA.dance names as the states for the dancing loop.
        danceCtrl = new DanceStatesCtrl(WA.dance);
        GetNextDanceAnimName = danceCtrl.GetNextStateFunc();
    }

    public void MyUpdate()
    {
        //---- move shadow -
        if (visible)
            shadowTransf.position = new Vector3(boneForShadow.position.x, shadowTransf.position.y, boneForShadow.position.z);
        //--------------------
        switch (curAnim)
        {
            case TE.anim_t.cut:
                // The work loops are driven by hand. The particles fire at 0.25, the hit event and
                // sound at 0.35, and reaching 1 rewinds to 0 and clears both guards. The checks
                // are separate, so a frame that jumps from 0.2 to 0.4 fires both.
                normTime = animState.normalizedTime;
                if (normTime >= 0.35f && !useAnimEvent)
                {
                    AnimEvent(animEvents_t.animEvent);
                    useAnimEvent = true;
                    Effect.Instance.Play(Effect.sn.axeHit);
                }
                if (normTime >= 0.25f && !useAnimEvent2)
                {
                    useAnimEvent2 = true;
                    psAxe.Play();
                }
                if (normTime >= 1f)
                {
                    animState.normalizedTime = 0;
                    useAnimEvent = false;
                    useAnimEvent2 = false;
                }
                break;
            case TE.anim_t.hardcut:
                normTime = animState.normalizedTime;
                if (normTime >= 0.32f && !useAnimEvent)
                {
                    AnimEvent(animEvents_t.animEvent);
                    useAnimEvent = true;
                    Effect.Instance.Play(Effect.sn.bigAxeHit);
                }
                if (normTime >= 0.18f && !useAnimEvent2)
                {
                    useAnimEvent2 = true;
                    psBigAxe.Play();
                }
                if (normTime >= 1f)
                {
                    animState.normalizedTime = 0;
                    useAnimEvent = false;
                    useAnimEvent2 = false;
                }
                break;
            case TE.anim_t.build:
                normTime = animState.normalizedTime;
                if (normTime >= 0.35f && !useAnimEvent)
                {
                    AnimEvent(animEvents_t.animEvent);
                    useAnimEvent = true;
                    Effect.Instance.Play(Effect.sn.hammerHit);
                }
                if (normTime >= 1f)
                {
                    animState.normalizedTime = 0;
                    useAnimEvent = false;
                }
                break;
            case TE.anim_t.pickCry:
                normTime = animState.normalizedTime;
                if (normTime >= 0.20f && !useAnimEvent)
                {
                    AnimEvent(animEvents_t.animEvent);
                    useAnimEvent = true;
                    Effect.Instance.Play(Effect.sn.pickHitCry);
                }
                if (normTime >= 1f)
                {
                    animState.normalizedTime = 0;
                    useAnimEvent = false;
                }
                break;
            case TE.anim_t.pickGold:
                normTime = animState.normalizedTime;
                if (normTime >= 0.20f && !useAnimEvent)
                {
                    AnimEvent(animEvents_t.animEvent);
                    useAnimEvent = true;
                    Effect.Instance.Play(Effect.sn.pickHitGold);
                }
                if (normTime >= 1f)
                {
                    animState.normalizedTime = 0;
                    useAnimEvent = false;
                }
                break;
            case TE.anim_t.dismantling:
                normTime = animState.normalizedTime;
                if (normTime >= 0.30f && !useAnimEvent)
                {
                    AnimEvent(animEvents_t.animEvent);
                    useAnimEvent = true;
                    Effect.Instance.Play(Effect.sn.destroyHit);
                }
                if (normTime >= 1f)
                {
                    animState.normalizedTime = 0;
                    useAnimEvent = false;
                }
                break;
            case TE.anim_t.getwater:
                // A value of 2 means two full passes of the valve clip. No guard is kept, so
                // animComplete is sent on every call until the caller plays another animation.
                if (anim["bucket_valve"].normalizedTime >= 2f)
                    AnimEvent(animEvents_t.animComplete);
                break;
            case TE.anim_t.wheelBarrowDown:
                // Fires once the clip has stopped playing, and keeps firing on each call until the
                // animation changes. pickupBox works the same way.
                if (!anim.isPlaying)
                {
                    AnimEvent(animEvents_t.animComplete);
                }
                break;
            case TE.anim_t.pickupBox:
                if (!anim.isPlaying)
                {
                    AnimEvent(animEvents_t.animComplete);
                }
                break;
            case TE.anim_t.idle:
                timerIdle -= dMain.dt;
                // Each time an idle clip ends, either the gnome reports idleComplete, if the timer
                // has run out, or it plays another random idle clip.
                if (!anim.isPlaying)
                {
                    if (timerIdle <= 0)
                        AnimEvent(animEvents_t.idleComplete);
                    else
                        anim.Play(WA.idle[Random.Range(0, WA.idle.Length)]);
                }
                break;
            case TE.anim_t.wait:
                if (!anim.isPlaying)
                {
                    anim.Play(WA.idle[Random.Range(0, WA.idle.Length)]);
                }
                break;
            case TE.anim_t.dancing:
                if (!anim.isPlaying)
                    anim.Play(GetNextDanceAnimName());
                break;
        }
    }
    void InitTool(GnomeTool tool)
    {
        // The tool is spawned at the hand bone's position and rotation, and GnomeTool.Init parents
        // it there and hides it.
        tool.Init(Instantiate(tool.prefab, boneForTools.position, boneForTools.rotation) as GameObject, boneForTools);
    }
}
