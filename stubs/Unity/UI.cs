// Stand-in for UnityEngine.UI (Image, Button, Toggle, InputField), UnityEngine.EventSystems,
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
        public bool isOn;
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
