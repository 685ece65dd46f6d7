/*
 * Scripts the level 1 intro: mouse input is ignored, a shade fades in, and the cutscene and
 * looping level sounds start. Three independent countdowns then fire once each, breaking the
 * listed houses, adding the cutscene message and hiding the shade.
 */
using UnityEngine;

public class CutSceneLvl1 : MonoBehaviour {

	public ShadeBase shade;
	public FreePlace[] placesToBreak;
	public float shadeAlphaSpeed;
	public float breakTimer = 10;
	public float showGuiTimer = 17;
	public float shadeHideTimer = 17;
	public float waterVolume = 0.5f;

	// Use this for initialization
	void Start () {
		dMain.Instance.IgnoreMouse = true;
		shade.Init();
		shade.SetAlpha(0);
		// The speed is set before Show, so the fade in started by Show uses it.
		shade.AlphaSpeed = shadeAlphaSpeed;
		shade.Show(null);
		Effect.Instance.Play(Effect.sn.cutScene1);

		int bubblingId = Effect.Instance.Play(Effect.sn.lvl1, true);
		Effect.Instance.SetSourceVolume(bubblingId, waterVolume);
	}
	
	// Update is called once per frame
	void Update () {
		// Each timer acts only while positive, so its action fires once on the frame it reaches
		// zero. A timer set to zero or less never fires.
		if (breakTimer > 0) {
			breakTimer -= dMain.dt;
			
			if (breakTimer <= 0) {
				BreakHouse();
			}
		}

		if (showGuiTimer > 0) {
			showGuiTimer -= dMain.dt;
			
			if (showGuiTimer <= 0) {
				Message.Add(Message.MessTypes.t_cutScene1);
			}
		}

		if (shadeHideTimer > 0) { // отсчет
			shadeHideTimer -= dMain.dt;
			
			if (shadeHideTimer <= 0) { // скрыть
				shade.Hide(null);
			}
		}
		
		// Runs every frame so both the show fade and the hide fade progress.
		shade.UpdateAlpha(dMain.dt); // альфа-канал 
	}

	void BreakHouse() {
		for (int i=0; i<placesToBreak.Length; i++) placesToBreak[i].TryToBreakHouse(false);
	}
}
