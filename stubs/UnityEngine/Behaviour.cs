// Part of the Unity engine stand-in: UnityEngine.Behaviour, a component that can be enabled and disabled.
// Disabling calls OnDisable, enabling OnEnable (when its GameObject is active), as in Unity.
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Lifecycle.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled => Live;

        /// <summary>Awake has run.</summary>
        [NonSerialized] internal bool Awoken;

        /// <summary>Start has run.</summary>
        [NonSerialized] internal bool Started;

        /// <summary>OnEnable has run and OnDisable has not run since.</summary>
        [NonSerialized] internal bool Live;
    }
}
