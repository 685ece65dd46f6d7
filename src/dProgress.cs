/*
 * A progress bar that edits its own sprite mesh, moving the quad's far edge and matching UVs so
 * only the progress fraction of the image shows. An optional slider sprite follows the moving
 * edge. Alpha fades go through a ChangeValueF that rewrites the vertex colours. Setup runs in
 * Awake, so other scripts can set Progress in their Start.
 */
using UnityEngine;

public class dProgress : MonoBehaviour {
	public bool vertical;
	public bool specialMode; // perp to vertical

	public tk2dSprite spriteSlider, spriteBg;

	Transform transf;
	tk2dSprite sprite;
	Mesh mesh;

	float atlasWidth, atlasHeight;
	float width, height;
	bool flipped;
	
	CustomUtil.ChangeValueF changeAlpha;

	public bool Visible { set {
		sprite.renderer.enabled = value;
		if (spriteSlider != null) spriteSlider.renderer.enabled = value;
		if (spriteBg != null) spriteBg.renderer.enabled = value;
	}}

	float progr;
	/// <summary>
	/// Input is clamped to 0..1. The moving vertices are always recomputed from the fixed ones, so
	/// repeated sets never accumulate. Unity returns copies of the mesh vertex and UV arrays, so
	/// they are written back at the end.
	/// </summary>
	public float Progress { get { return progr; } set {
		if (value < 0) progr = 0;
		else if (value > 1) progr = 1;
		else progr = value;

		Vector3[] v = mesh.vertices;
		Vector2[] uv = mesh.uv;
		if (vertical) {
			float progrSize = height * progr;
			// Moves the top edge. For height 100 and progress 0.25, the top sits 25 units above
			// the bottom.
			v[2].y = v[0].y + progrSize;
			v[3].y = v[1].y + progrSize;

			if (spriteSlider != null) spriteSlider.transform.position = new Vector3(transf.position.x, transf.position.y + progrSize, transf.position.z - 0.1f);

			// The UV offset treats mesh units as atlas pixels. A flipped sprite is stored rotated
			// in the atlas, so vertical mesh growth maps to UV x.
			if (flipped) {
			float uvX = progrSize / atlasWidth;
				uv[2].x = uv[0].x + uvX;
				uv[3].x = uv[1].x + uvX;
			} else {
			float uvY = progrSize / atlasHeight;
				uv[2].y = uv[0].y + uvY;
				uv[3].y = uv[1].y + uvY;
			}
		} else {
			float progrSize = width * progr;
			// Moves the right edge, vertices 1 and 3, relative to the left edge, vertices 0 and 2.
			v[1].x = v[0].x + progrSize;
			v[3].x = v[2].x + progrSize;

			if (spriteSlider != null) spriteSlider.transform.position = new Vector3(transf.position.x + progrSize, transf.position.y, transf.position.z - 0.1f);

			// Here the left UV edge is set back from the right one, so the bar shows the
			// right-hand end of the image instead of the left.
			if (specialMode) {
				if (flipped) {
				float uvY = progrSize / atlasHeight;
					uv[0].y = uv[1].y - uvY;
					uv[2].y = uv[3].y - uvY;
				} else {
				float uvX = progrSize / atlasWidth;
					uv[0].x = uv[1].x - uvX;
					uv[2].x = uv[3].x - uvX;
				}
			} else {
				if (flipped) {
				float uvY = progrSize / atlasHeight;
					uv[1].y = uv[0].y + uvY;
					uv[3].y = uv[2].y + uvY;
				} else {
				float uvX = progrSize / atlasWidth;
					uv[1].x = uv[0].x + uvX;
					uv[3].x = uv[2].x + uvX;
				}
			}
		}

		mesh.vertices = v;
		mesh.uv = uv;
	}}

	public void Show () {
		changeAlpha.Change(1);
	}
	public void Hide () {
		changeAlpha.Change(0);
	}
	public float Alpha { set { changeAlpha.Value = value; } }

	void Awake() {
		transf = GetComponent<Transform>();
		sprite = GetComponent<tk2dSprite>();
		mesh = GetComponent<MeshFilter>().mesh;

		atlasWidth = sprite.Collection.textures[0].width;
		atlasHeight = sprite.Collection.textures[0].height;

		// The vertex order assumed here is 0 bottom-left, 1 bottom-right and 2 top-left, matching
		// the vertices that Progress moves.
		width = mesh.vertices [1].x - mesh.vertices [0].x;
		height = mesh.vertices [2].y - mesh.vertices [0].y;
		
		flipped = !(sprite.GetCurrentSpriteDef().flipped == tk2dSpriteDefinition.FlipMode.None);

		changeAlpha = new CustomUtil.ChangeValueF(5.5f, SetAlpha);

		progr = 0;
	}

	void Update() {
		changeAlpha.UpdateVal(dMain.dt);
	}

	/// <summary>
	/// Overwrites every vertex colour with white at alpha a, so any earlier tint on the mesh or
	/// sprites is lost.
	/// </summary>
	void SetAlpha(float a) { // call by alpha changer point
		Color[] c = mesh.colors;
		for (int i=0; i<c.Length; i++) c[i] = new Color(1, 1, 1, a);
		mesh.colors = c;
		
		if (spriteSlider != null) spriteSlider.color = new Color(1, 1, 1, a);

		if (spriteBg != null) spriteBg.color = new Color(1, 1, 1, a);
	}
}
