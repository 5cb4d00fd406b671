// Stand-in for the game engine's events and UI: UnityEvent with its listeners, the UI components
// the scripts use (UnityEngine.UI: Text, Image, Button, Toggle with ToggleGroup, InputField,
// Slider, ScrollRect) and TextMeshPro's text (TMPro). Nothing is drawn; the host clicks by
// invoking the events (button.onClick.Invoke(), toggle.isOn = true).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() => calls.Clear();

        // For a clone: listeners on an object of the cloned hierarchy move to its counterpart.
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(d => d.Target is Object o && map.TryGetValue(o, out Object to)
                ? Delegate.CreateDelegate(d.GetType(), to, d.Method) : d).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => calls.Add(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in calls.ToArray())
            {
                call(arg0, arg1);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    // No range: value keeps what is set.
    public class Slider : Selectable
    {
        public float value;
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition;
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();

        // Fires onValueChanged only on a change; in a group the last toggle on stays on.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value || !value && m_Group != null && !m_Group.Toggles.Any(t => t != this && t.m_IsOn))
                {
                    return;
                }
                m_IsOn = value;
                if (value && m_Group != null)
                {
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_IsOn && value != null)
                {
                    value.NotifyToggleOn(this);
                }
            }
        }

        internal void TurnOff()
        {
            m_IsOn = false;
            onValueChanged.Invoke(false);
        }
    }

    // Its members are the live toggles whose group it is; turning one on turns the others off.
    public class ToggleGroup : UIBehaviour
    {
        internal IEnumerable<Toggle> Toggles => Engine.Live<Toggle>().Where(t => t.group == this);

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in Toggles.Where(t => t != on && t.isOn))
            {
                t.TurnOff();
            }
        }

        public IEnumerable<Toggle> ActiveToggles() => Toggles.Where(t => t.isOn).ToList();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }
}
