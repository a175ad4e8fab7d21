// Stand-in for Unity's UI: controls as plain values and events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Button : UIBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : UIBehaviour
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        // The nearest ToggleGroup above the toggle is its group.
        public ToggleGroup group => Group(transform);

        /// <summary>
        /// Unity assigns Toggle.group explicitly; this stub takes the nearest ToggleGroup on the
        /// toggle's own object or an ancestor.
        /// </summary>
        static ToggleGroup Group(Transform above) => above == null ? null : above.GetComponent<ToggleGroup>() ?? Group(above.parent);

        // Turning a toggle on turns its group's others off, then reports.
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (on && group != null)
                {
                    foreach (var other in group.ActiveToggles().Where(t => t != this).ToList())
                    {
                        other.isOn = false;
                    }
                }
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        /// <summary>
        /// Unity lists the toggles registered with the group; this stub scans the group's children.
        /// </summary>
        public IEnumerable<Toggle> ActiveToggles() => gameObject.GetComponentsInChildren<Toggle>().Where(t => t.isOn && t.group == this);

        public bool AnyTogglesOn() => ActiveToggles().Any();
    }

    public class Slider : UIBehaviour
    {
        float current;
        float maximum = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float maxValue
        {
            get => maximum;
            set
            {
                maximum = value;
                this.value = current;
            }
        }

        // Kept between 0 and maxValue; a change is reported.
        public float value
        {
            get => current;
            set
            {
                var clamped = Math.Max(0, Math.Min(maximum, value));
                if (clamped != current)
                {
                    current = clamped;
                    onValueChanged.Invoke(current);
                }
            }
        }
    }
}
