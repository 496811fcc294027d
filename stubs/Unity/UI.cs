// Stand-in for UnityEngine.UI (Image, Button, Toggle and its event, InputField), UnityEngine.EventSystems,
// UnityEngine.Events and UnityEngine.Analytics (which prints its events), and TMPro's text.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }
        // the handlers the editor wires to the toggle: a change of isOn calls them
        public readonly ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
        public bool isFocused;

        // the event system tells the field's select handlers, as a tap on it would
        public void Select()
        {
            foreach (var h in gameObject.components) (h as ISelectHandler)?.OnSelect(new BaseEventData());
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        event UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
    }
}

namespace UnityEngine.Analytics
{
    public enum Gender { Male, Female, Unknown }

    public static class Analytics
    {
        public static void CustomEvent(string name) { Console.WriteLine("analytics: " + name); }
        public static void SetUserGender(Gender gender) { Console.WriteLine("analytics: gender " + gender); }
        public static void SetUserBirthYear(int year) { Console.WriteLine("analytics: birth year " + year); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = string.Empty;
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
