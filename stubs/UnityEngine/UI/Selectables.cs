// Stand-in for Unity's UI Selectable, Button, Toggle and ToggleGroup: a press (HostInput.Press) clicks a Button or
// flips a Toggle; a Toggle turned on in a group turns the group's other toggles off, and a group that does not
// allow switching off keeps its last toggle on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public virtual bool IsInteractable() { return m_Interactable; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        internal bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            m_OnClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_Group != null && IsActive() && m_IsOn) m_Group.NotifyToggleOn(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && IsActive()
                    && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        // As Unity's Toggle.OnEnable: an enabled toggle that is on claims its group.
        internal override void EngineOnEnable()
        {
            if (m_Group != null && m_IsOn) m_Group.NotifyToggleOn(this);
        }

        internal bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            isOn = !isOn;
            return true;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        // The group's members are the active, enabled toggles whose group is this one (Unity registers them on enable).
        IEnumerable<Toggle> Members()
        {
            return Engine.LiveComponents(typeof(Toggle)).Cast<Toggle>().Where(t => t.group == this && t.isActiveAndEnabled);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Members().ToArray())
                if (t != toggle) t.isOn = false;
        }

        public bool AnyTogglesOn() { return Members().Any(t => t.isOn); }
    }
}
