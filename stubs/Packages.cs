// A plain stand-in for Unity's events, UI, TextMeshPro and Input System, not those packages: only
// the members that src/ calls.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
        public Color color;
        public float fontSize;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue { }
}

namespace UnityEngine.SceneManagement
{
    // src/ only imports this namespace.
    public class SceneManager { }
}
