// Stand-in for 2D Toolkit's sprites. Nothing is drawn: a sprite is blank placeholder art whose
// quad mesh measures one unit times its scale, centred on its object, so mouse tests work.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
  [SerializeField] int sprite;
  [SerializeField] Color tint = Color.white;
  [SerializeField] Vector3 spriteScale = new Vector3(1, 1, 1);
  [SerializeField] int sortingOrder;
  [SerializeField] tk2dSpriteCollectionData collection;
  [NonSerialized] public Mesh mesh;

  internal override void Attach(GameObject owner)
  {
    base.Attach(owner);
    mesh = GetComponent<MeshFilter>().mesh;
    BuildMesh();
  }

  /// <summary>
  /// The setter stores any id unchecked and leaves the mesh as it is. In 2D Toolkit it clamps the
  /// id to the collection's range and rebuilds the sprite.
  /// </summary>
  public int spriteId { get { return sprite; } set { sprite = value; } }
  public Color color { get { return tint; } set { tint = value; BuildMesh(); } }
  public Vector3 scale { get { return spriteScale; } set { spriteScale = value; BuildMesh(); } }
  public int SortingOrder { get { return sortingOrder; } set { sortingOrder = value; } }
  public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }

  public Bounds GetBounds()
  {
    return new Bounds(Vector3.zero, new Vector3(Math.Abs(spriteScale.x), Math.Abs(spriteScale.y), Math.Abs(spriteScale.z)));
  }

  public int GetSpriteIdByName(string name)
  {
    return collection != null ? collection.GetSpriteIdByName(name) : 0;
  }

  public tk2dSpriteDefinition GetCurrentSpriteDef()
  {
    // Without a collection, or for an id out of range, this stub gives an empty definition. 2D
    // Toolkit gives null without a collection.
    if (collection != null && sprite >= 0 && sprite < collection.spriteDefinitions.Length) return collection.spriteDefinitions[sprite];
    return new tk2dSpriteDefinition();
  }

  void BuildMesh()
  {
    if (mesh == null) return;
    float w = spriteScale.x / 2, h = spriteScale.y / 2;
    mesh.vertices = new[] { new Vector3(-w, -h, 0), new Vector3(w, -h, 0), new Vector3(-w, h, 0), new Vector3(w, h, 0) };
    mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
    mesh.colors = new[] { tint, tint, tint, tint };
    mesh.triangles = new[] { 0, 3, 1, 2, 3, 0 };
  }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
  public Rect ClipRect { get; set; }
}

public class tk2dSpriteDefinition
{
  public enum FlipMode { None, Tk2d, TPackerCW }
  public string name = "";
  public FlipMode flipped;
}

// A collection's atlas textures and the names of its sprites, by id.
public class tk2dSpriteCollectionData : MonoBehaviour
{
  public Texture[] textures = new Texture[0];
  public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

  public int GetSpriteIdByName(string name)
  {
    int i = Array.FindIndex(spriteDefinitions, d => d.name == name);
    return i < 0 ? 0 : i;
  }
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
  public Camera ScreenCamera { get { return GetComponent<Camera>(); } }
}
