// Stand-in for Unity's UnityEngine.KeyCode: the keys src and the host press.
namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13,
        Escape = 27
    }
}
