// Stand-in for the Unity engine's own loop: the one class the host talks to. It keeps the world
// (every object, in creation order), builds registered scenes, wakes components once their scene
// or clone is complete, runs frames (Start, Update, coroutines, animations, end-of-frame destroys
// and scene loads) and takes the host's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
  public static class Engine
  {
    static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<Component> components = new List<Component>();
    static readonly List<Component> pending = new List<Component>();
    static readonly List<Object> toDestroy = new List<Object>();
    static readonly List<KeyValuePair<int, AsyncOperation>> loads = new List<KeyValuePair<int, AsyncOperation>>();
    static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
    static Type[] firstTypes = new Type[0];
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static int building;
    static int nextSeq;
    static bool quitRequested;
    static List<MonoBehaviour> ordered;
    static List<Component> tickers;
    static readonly Action none = () => { };
    static string lastError;

    // True once Application.Quit has been handled: the host stops its loop.
    public static bool Quitted { get; private set; }
    // Exceptions thrown by the game's messages: logged, counted, and the frame goes on, as in Unity.
    public static int Errors { get; private set; }

    public static void RegisterScene(int index, Action build) { scenes[index] = build; }

    // Types whose Awake, Start and Update run before all others, in this order.
    public static void SetExecutionOrder(params Type[] first) { firstTypes = first; ordered = null; }

    // Marks a root object as a prefab: it stays out of every scene and only serves Instantiate.
    public static T Prefab<T>(T obj) where T : Object
    {
      GameObject go = obj as GameObject ?? ((Component)(Object)obj).gameObject;
      go.isPrefab = true;
      return obj;
    }

    // The screen modes offered (Screen.resolutions), smallest first: only a test sets others.
    public static void SetResolutions(params Resolution[] modes) { Screen.modes = modes; }

    public static void MouseTo(float x, float y) { Input.mouse = new Vector3(x, y, 0); }
    public static void MouseDown() { Input.buttonsDown.Add(0); }
    public static void MouseUp() { Input.buttonsUp.Add(0); }
    public static void KeyDown(KeyCode key) { Input.keysDown.Add(key); }
    public static void TypeText(string text) { Input.typed += text; }

    // The whole world goes: objects, prefabs, scenes, time, screen and input start anew.
    public static void Reset()
    {
      foreach (GameObject go in objects.ToList()) DestroyNow(go);
      objects.Clear(); components.Clear(); pending.Clear(); toDestroy.Clear(); loads.Clear();
      scenes.Clear(); coroutines.Clear();
      firstTypes = new Type[0];
      ordered = null;
      tickers = null;
      building = 0;
      quitRequested = false;
      Quitted = false;
      Errors = 0;
      Time.timeScale = 1;
      Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
      Screen.SetResolution(1024, 768, false);
      Screen.modes = DefaultResolutions();
      Input.EndFrame();
      Input.mouse = Vector3.zero;
    }

    internal static Resolution[] DefaultResolutions()
    {
      return new[] { Res(800, 600), Res(1024, 768), Res(1280, 1024), Res(1920, 1080) };
    }
    static Resolution Res(int w, int h) { return new Resolution { width = w, height = h }; }

    // Loads a scene at once (the host's start); the game's own loads wait for the end of a frame.
    public static void LoadScene(int index, bool additive = false)
    {
      Action build;
      if (!scenes.TryGetValue(index, out build)) { Debug.LogError("scene " + index + " is not registered"); return; }
      if (!additive)
        foreach (GameObject go in objects.Where(g => g.transform.parent == null && g.InScene && !g.keepOnLoad).ToList())
          DestroyNow(go);
      building++;
      try { build(); }
      finally { building--; }
      WakePending();
    }

    internal static AsyncOperation QueueLoad(int index, bool additive)
    {
      var op = new AsyncOperation { additive = additive };
      loads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
      return op;
    }

    internal static void RequestQuit() { quitRequested = true; }

    public static void Frame(float step)
    {
      Time.unscaledDeltaTime = step;
      Time.realtimeSinceStartup += step;
      Time.deltaTime = step * Time.timeScale;

      List<MonoBehaviour> scripts = Scripts();
      foreach (MonoBehaviour s in scripts)
        if (Runs(s) && !s.started) { s.started = true; Send(s, "Start"); }
      foreach (MonoBehaviour s in scripts)
        if (Runs(s) && s.started) Call(s, s.update ?? (s.update = Message(s, "Update")), "Update");

      foreach (Coroutine co in coroutines.ToList()) co.Step();
      coroutines.RemoveAll(co => co.done);
      if (tickers == null) tickers = components.Where(c => TickMethod(c.GetType()).DeclaringType != typeof(Component)).ToList();
      foreach (Component c in tickers.ToList())
        if (!c.destroyed && c.gameObject.InScene && c.gameObject.activeInHierarchy) c.Tick();

      foreach (Object o in toDestroy.ToList()) DestroyNow(o);
      toDestroy.Clear();
      foreach (var load in loads.ToList())
      {
        loads.Remove(load);
        // A queued load is built and marked done at the end of the frame in which it was asked
        // for, whereas a Unity async load can take several frames.
        LoadScene(load.Key, load.Value.additive);
        load.Value.isDone = true;
      }
      if (quitRequested && !Quitted)
      {
        foreach (MonoBehaviour s in Ordered(components.OfType<MonoBehaviour>()).ToList())
          if (!s.destroyed && s.gameObject.InScene) Send(s, "OnApplicationQuit");
        Quitted = true;
      }
      Input.EndFrame();
    }

    static bool Runs(MonoBehaviour s)
    {
      return !s.destroyed && s.awoken && s.enabled && s.gameObject.InScene && s.gameObject.activeInHierarchy;
    }

    // The scripts in execution order, kept until a component comes or goes.
    static List<MonoBehaviour> Scripts()
    {
      return ordered ?? (ordered = Ordered(components.OfType<MonoBehaviour>()).ToList());
    }

    static MethodInfo TickMethod(Type t)
    {
      return t.GetMethod("Tick", BindingFlags.Instance | BindingFlags.NonPublic);
    }

    static IEnumerable<T> Ordered<T>(IEnumerable<T> list) where T : Component
    {
      // Scripts outside firstTypes run in object creation order, then in component order; Unity
      // gives no such fixed order.
      return list.OrderBy(c => Priority(c)).ThenBy(c => c.gameObject.seq);
    }
    static int Priority(Component c)
    {
      int i = Array.IndexOf(firstTypes, c.GetType());
      return i < 0 ? firstTypes.Length : i;
    }

    internal static int Register(GameObject go) { objects.Add(go); return nextSeq++; }

    internal static void Added(Component c)
    {
      components.Add(c);
      ordered = null;
      tickers = null;
      pending.Add(c);
      if (building == 0) WakePending();
    }

    // Awake for every waiting component whose object is now in a scene and active.
    internal static void WakePending()
    {
      if (building > 0) return;
      foreach (Component c in Ordered(pending.ToList()))
      {
        if (c.destroyed) { pending.Remove(c); continue; }
        if (c.awoken || !c.gameObject.InScene || !c.gameObject.activeInHierarchy) continue;
        pending.Remove(c);
        c.awoken = true;
        if (c is MonoBehaviour) Send(c, "Awake");
      }
    }

    internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => g.InScene); }
    internal static IEnumerable<Component> LiveComponents() { return components.Where(c => !c.destroyed && c.gameObject.InScene); }

    internal static void QueueDestroy(Object obj) { if ((object)obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj); }

    /// <summary>
    /// No OnDisable or OnDestroy is sent to the scripts of what is destroyed, unlike Unity.
    /// </summary>
    static void DestroyNow(Object obj)
    {
      if (obj.destroyed) return;
      var go = obj as GameObject;
      if (go == null)
      {
        var c = (Component)obj;
        // Destroying a Transform takes its whole object here, whereas Unity refuses it with an
        // error.
        if (c is Transform) { DestroyNow(c.gameObject); return; }
        c.destroyed = true;
        c.gameObject.components.Remove(c);
        components.Remove(c);
        ordered = null;
        tickers = null;
        return;
      }
      foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
      if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
      foreach (Component c in go.components) { c.destroyed = true; components.Remove(c); }
      ordered = null;
      tickers = null;
      go.destroyed = true;
      objects.Remove(go);
    }

    // Unity's messages: the most derived declaration of the name, of any access level.
    internal static MethodInfo FindMessage(Type type, string name)
    {
      string key = type.FullName + "." + name;
      MethodInfo m;
      if (messages.TryGetValue(key, out m)) return m;
      for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
      messages[key] = m;
      return m;
    }

    static Action Message(Component c, string message)
    {
      MethodInfo m = FindMessage(c.GetType(), message);
      // Each message is bound as an Action, so a Start declared as IEnumerator, which Unity runs
      // as a coroutine, cannot be bound here.
      return m == null ? none : (Action)m.CreateDelegate(typeof(Action), c);
    }

    static void Send(Component c, string message) { Call(c, Message(c, message), message); }

    // Unity's SendMessage: the method of that name on every script of the object.
    internal static void SendToObject(GameObject go, string message)
    {
      // A message that no script has is skipped silently, whereas Unity's SendMessage by default
      // logs an error when there is no receiver.
      foreach (MonoBehaviour s in go.components.OfType<MonoBehaviour>().ToList()) Send(s, message);
    }

    // An exception in a message is logged and counted, and the frame goes on.
    static void Call(Component c, Action call, string message)
    {
      if (call == none) return;
      try { call(); }
      catch (Exception e)
      {
        Errors++;
        string error = c.GetType().Name + "." + message + ": " + e;
        // A run of identical errors prints only once but is counted each time, whereas Unity logs
        // every occurrence.
        if (error != lastError) Debug.LogError(error);
        lastError = error;
      }
    }

    // Instantiate: the whole hierarchy with its components' serialized fields; references into the
    // original point at their clones. The clones wake once all of it is set.
    internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
    {
      GameObject src = original as GameObject ?? ((Component)original).gameObject;
      var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      var pairs = new List<KeyValuePair<Component, Component>>();
      building++;
      GameObject root;
      try
      {
        root = CloneObject(src, map, pairs);
        root.name = src.name + "(Clone)";
        root.transform.localPosition = position ?? src.transform.position;
        root.transform.localRotation = rotation ?? src.transform.rotation;
        foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
      }
      finally { building--; }
      WakePending();
      return (Object)map[original];
    }

    static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
    {
      var dst = new GameObject(src.name) { layer = src.layer };
      if (!src.activeSelf) dst.SetActive(false);
      map[src] = dst;
      map[src.transform] = dst.transform;
      dst.transform.localPosition = src.transform.localPosition;
      dst.transform.localRotation = src.transform.localRotation;
      dst.transform.localScale = src.transform.localScale;
      foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed))
      {
        var copy = (Component)Activator.CreateInstance(c.GetType(), true);
        copy.Attach(dst);
        dst.components.Add(copy);
        Added(copy);
        map[c] = copy;
        pairs.Add(new KeyValuePair<Component, Component>(c, copy));
      }
      foreach (Transform child in src.transform.children.Where(t => !t.destroyed))
      {
        GameObject childCopy = CloneObject(child.gameObject, map, pairs);
        Vector3 local = childCopy.transform.localPosition;
        Quaternion localRot = childCopy.transform.localRotation;
        childCopy.transform.parent = dst.transform;
        childCopy.transform.localPosition = local;
        childCopy.transform.localRotation = localRot;
      }
      return dst;
    }

    static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
    {
      for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
          if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
          object value;
          if (CopyValue(f.GetValue(src), map, depth, out value)) f.SetValue(dst, value);
        }
    }

    static bool CopyValue(object v, Dictionary<object, object> map, int depth, out object result)
    {
      result = v;
      // Any struct is copied as it is, whereas Unity's serialization copies only its own types and
      // structs marked Serializable, leaving others at their defaults in the clone.
      if (v == null || v is string || v.GetType().IsValueType) return true;
      if (v is Object)
      {
        object mapped;
        if (map.TryGetValue(v, out mapped)) result = mapped;
        return true;
      }
      if (depth > 7) return false;
      var array = v as Array;
      if (array != null)
      {
        Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
        for (int i = 0; i < array.Length; i++)
        {
          object e;
          if (CopyValue(array.GetValue(i), map, depth + 1, out e)) copy.SetValue(e, i);
        }
        result = copy;
        return true;
      }
      Type type = v.GetType();
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
      {
        var list = (IList)Activator.CreateInstance(type);
        foreach (object item in (IList)v)
        {
          object e;
          list.Add(CopyValue(item, map, depth + 1, out e) ? e : null);
        }
        result = list;
        return true;
      }
      if (!Attribute.IsDefined(type, typeof(SerializableAttribute))) return false;
      object inst = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
        ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
      CopyFields(v, inst, map, depth + 1);
      result = inst;
      return true;
    }
  }
}
