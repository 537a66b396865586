// Stand-in for Unity's events and UI modules: the called members only.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
