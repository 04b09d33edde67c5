// Stand-in for Unity's UnityEngine.UI and UnityEngine.EventSystems namespaces: the scripts only import them, so each holds one plain type.
namespace UnityEngine.UI
{
    /// <summary>
    /// Setting text here only stores the string; Unity's Text also marks its layout and mesh for
    /// rebuild.
    /// </summary>
    public class Text : Behaviour
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
