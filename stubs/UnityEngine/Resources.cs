// Stand-in for Unity's Resources, TextAsset and ScriptableObject: assets are files in the
// Resources folder beside the build. "path.txt" loads as a TextAsset; "path.xml" as the
// ScriptableObject subclass that its root element names, read with XmlSerializer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace UnityEngine
{
  public static class Resources
  {
    static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

    public static Object Load(string path)
    {
      Object asset;
      if (loaded.TryGetValue(path, out asset)) return asset;
      string file = AppContext.BaseDirectory + "Resources/" + path;
      if (File.Exists(file + ".txt"))
        asset = new TextAsset(File.ReadAllBytes(file + ".txt"));
      else if (File.Exists(file + ".xml"))
        asset = ReadXml(file + ".xml");
      if (asset != null) asset.name = Path.GetFileName(path);
      loaded[path] = asset;
      return asset;
    }

    static Object ReadXml(string file)
    {
      string root;
      using (XmlReader reader = XmlReader.Create(file))
      {
        reader.MoveToContent();
        root = reader.LocalName;
      }
      Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
        .FirstOrDefault(t => t.Name == root && typeof(ScriptableObject).IsAssignableFrom(t));
      if (type == null) return null;
      using (var stream = File.OpenRead(file))
        return (Object)new XmlSerializer(type).Deserialize(stream);
    }
  }

  public class TextAsset : Object
  {
    readonly byte[] data;
    public TextAsset(byte[] data) { this.data = data; }
    public byte[] bytes { get { return data; } }
  }

  public class ScriptableObject : Object
  {
  }
}
