/*
 * Holds a player's component stats, where only the two count properties raise change events, and
 * provides the start-of-game values.
 */
using System;

namespace TelteZo.CoreObjects.Players
{
    public class ComponentLevels
    {
        public event EventHandler MaxWheelCountChanged;
        public event EventHandler MaxSpringCountChanged;

        int _maxSpringCount;
        int _maxWheelCount;

        public int MaxWheelCount
        {
            get { return _maxWheelCount; }
            set
            {
                // The event fires only when the value actually changes, so setting the same count
                // again stays silent.
                if (_maxWheelCount != value)
                {
                    _maxWheelCount = value;
                    MaxWheelCountChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public int MaxSpringCount
        {
            get { return _maxSpringCount; }
            set
            {
                if (_maxSpringCount != value)
                {
                    _maxSpringCount = value;
                    MaxSpringCountChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public float WheelGrip { get; set; }
        public float MotorTotalTorque { get; set; }
        public float MaxSpringStiffness { get; set; }
        public float DamageProtection { get; set; }

        public static ComponentLevels CreateStartStateLevels()
        {
            // The initializer runs the count setters on a fresh object that has no subscribers
            // yet, so no events fire here even though both counts change from 0 to 2.
            return new ComponentLevels
            {
                MaxWheelCount = 2,
                MaxSpringCount = 2,
                WheelGrip = 0.2f,
                MotorTotalTorque = 1f,
                MaxSpringStiffness = 7f,
                DamageProtection = 0.04f
            };
        }
    }
}
