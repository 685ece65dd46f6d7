// Stand-in for Unity's KeyCode: the one key the game reads (its value as in Unity).
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }
}
