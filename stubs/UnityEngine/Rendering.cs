// Stand-in for Unity's rendering parts. Nothing is drawn: renderers, materials, meshes, textures
// and cameras only hold the values the game gives them. The camera's pixel size is the screen's.
namespace UnityEngine
{
  public class Renderer : Component
  {
    [SerializeField] bool isEnabled = true;
    [SerializeField] Material mat;
    public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    /// <summary>
    /// Returns the stored material, or a new empty one, without cloning it, where Unity clones a
    /// shared material for this renderer on first access.
    /// </summary>
    public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
  }

  public class MeshRenderer : Renderer { }

  public class SkinnedMeshRenderer : Renderer { }

  // Its mesh is made at run time (a sprite builds its own), so Instantiate does not share it.
  public class MeshFilter : Component
  {
    Mesh m;
    public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
  }

  public class Mesh : Object
  {
    Vector3[] verts = new Vector3[0];
    Vector2[] uvs = new Vector2[0];
    Color[] cols = new Color[0];
    int[] tris = new int[0];
    public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
    public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
    public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
    public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
  }

  public class Material : Object
  {
    public Texture mainTexture { get; set; }
  }

  public class MaterialPropertyBlock
  {
    readonly System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();
    public void AddFloat(string name, float value) { floats[name] = value; }
    public void Clear() { floats.Clear(); }
  }

  public class Texture : Object
  {
    [SerializeField] int w, h;
    public Texture(int width, int height) { w = width; h = height; }
    public int width { get { return w; } }
    public int height { get { return h; } }
  }

  public class Texture2D : Texture
  {
    public Texture2D(int width, int height) : base(width, height) { }
  }

  public class RenderTexture : Texture
  {
    public RenderTexture(int width, int height, int depth) : base(width, height) { }
  }

  public class Camera : Behaviour
  {
    public RenderTexture targetTexture { get; set; }
    /// <summary>
    /// Always the screen's size, even with a targetTexture set, where Unity gives the texture's
    /// size.
    /// </summary>
    public int pixelWidth { get { return Screen.width; } }
    public int pixelHeight { get { return Screen.height; } }
    public void ResetAspect() { }
  }

  [RequireComponent(typeof(MeshRenderer))]
  public class TextMesh : Component
  {
    public string text = "";
    public Color color = Color.white;
  }

  public static class Graphics
  {
    public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
  }
}
