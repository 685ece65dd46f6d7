// Stand-in for Unity's inspector attributes: SerializeField and HideInInspector only mark fields;
// RequireComponent makes AddComponent add the named components first.
using System;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Field)]
  public class SerializeField : Attribute { }

  [AttributeUsage(AttributeTargets.Field)]
  public class HideInInspector : Attribute { }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public class RequireComponent : Attribute
  {
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
  }
}
