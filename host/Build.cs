// Small helpers that lay out scene content the way the Unity editor would: objects placed in the
// 1024x768 screen (origin bottom left), with blank placeholder art.
using System;
using UnityEngine;

static class Build
{
  /// <summary>
  /// The parent is set before the position, and position is in world space. So x, y and z are
  /// screen coordinates whatever the parent is, and a null parent leaves the object at the scene
  /// root.
  /// </summary>
  public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
  {
    var go = new GameObject(name);
    if (parent != null) go.transform.parent = parent;
    go.transform.position = new Vector3(x, y, z);
    return go;
  }

  public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
  {
    // Each call makes a new object that carries only this one component.
    return Obj(name, parent, x, y).AddComponent<T>();
  }

  public static MeshRenderer Rend(string name, Transform parent, float x = 0, float y = 0, bool shown = false)
  {
    var r = Add<MeshRenderer>(name, parent, x, y);
    // Renderers start hidden unless shown is true.
    r.enabled = shown;
    return r;
  }

  // A blank sprite of w x h pixels.
  public static tk2dSprite Sprite(string name, Transform parent, float x, float y, float w = 1, float h = 1, bool shown = false)
  {
    var s = Add<tk2dSprite>(name, parent, x, y);
    // Scale holds the width and height in pixels, and the sprite's renderer starts hidden unless
    // shown is true.
    s.scale = new Vector3(w, h, 1);
    s.renderer.enabled = shown;
    return s;
  }

  public static tk2dTextMesh Text(string name, Transform parent, float x, float y, string text = "", bool shown = false)
  {
    var t = Add<tk2dTextMesh>(name, parent, x, y);
    t.text = text;
    // Every text gets the same fixed scale of 20.
    t.scale = new Vector3(20, 20, 1);
    t.renderer.enabled = shown;
    return t;
  }

  public static TextMesh UnityText(string name, Transform parent, float x, float y)
  {
    var t = Add<TextMesh>(name, parent, x, y);
    // Unity text meshes made here always start hidden.
    t.renderer.enabled = false;
    return t;
  }

  public static dGuiSimpleButton Button(string name, Transform parent, float x, float y, float w = 120, float h = 40)
  {
    // The sprite and the button share one object. The label is a child named after the button with
    // "Text" added, placed at the same point, and the default size is 120x40.
    var go = Obj(name, parent, x, y);
    var s = go.AddComponent<tk2dSprite>();
    s.scale = new Vector3(w, h, 1);
    s.renderer.enabled = false;
    var b = go.AddComponent<dGuiSimpleButton>();
    b.sprite = s;
    b.textMesh = Text(name + "Text", go.transform, x, y);
    return b;
  }

  public static dCheckBox CheckBox(string name, Transform parent, float x, float y)
  {
    var go = Obj(name, parent, x, y);
    var s = go.AddComponent<tk2dSprite>();
    s.scale = new Vector3(30, 30, 1);
    s.renderer.enabled = false;
    var c = go.AddComponent<dCheckBox>();
    c.sprite = s;
    // Sprite id 1 shows the checked state and id 0 the unchecked one; the box is 30x30.
    c.checkedSpriteId = 1;
    c.uncheckedSpriteId = 0;
    return c;
  }

  public static dSlider Slider(string name, Transform parent, float x, float y, float w = 200)
  {
    var go = Obj(name, parent, x, y);
    // The track and its collider are both w by 20, so the clickable area matches the drawn track.
    // The 20x30 knob starts at the slider's own position.
    go.AddComponent<tk2dClippedSprite>().scale = new Vector3(w, 20, 1);
    var coll = go.AddComponent<d2DCollider>();
    coll.size = new Vector2(w, 20);
    var s = go.AddComponent<dSlider>();
    s.slider = Sprite("knob", go.transform, x, y, 20, 30);
    return s;
  }

  // A part of the GUI that slides in from hideOffset along a 0.5 s curve.
  public static CurveMove Move(string name, Transform parent, float dx, float dy)
  {
    var m = Add<CurveMove>(name, parent);
    // The curve runs from 0 at 0 s to 1 at 0.5 s with flat tangents, so it eases in and out.
    m.curve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(0.5f, 1, 0, 0));
    m.hideOffset = new Vector3(dx, dy, 0);
    return m;
  }

  public static Animation Anim(string name, Transform parent, params AnimationClip[] clips)
  {
    var a = Add<Animation>(name, parent);
    foreach (AnimationClip c in clips) a.clip = c;
    // After the loop, the first clip is left as the default. With no clips given, clip is not
    // changed.
    if (clips.Length > 0) a.clip = clips[0];
    return a;
  }

  public static AnimationClip Clip(string name, float length, WrapMode mode = WrapMode.Once)
  {
    return new AnimationClip(name, length, mode);
  }

  public static ParticleSystem Particles(string name, Transform parent, bool loop = true)
  {
    var p = Add<ParticleSystem>(name, parent);
    // Every system made here has a duration of 1 s and loops unless loop is false.
    p.loop = loop;
    p.duration = 1;
    return p;
  }

  public static T[] Many<T>(int n, Func<int, T> make)
  {
    var all = new T[n];
    // make is called once per index, in order 0 to n-1; n of 0 gives an empty array.
    for (int i = 0; i < n; i++) all[i] = make(i);
    return all;
  }
}
