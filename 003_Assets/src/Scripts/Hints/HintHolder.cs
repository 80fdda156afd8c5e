using System;
using UnityEngine.Localization;

namespace SydaNex.Hints
{
    public enum HintConstant
    {
        MOVE,
        ROTATE,
        ZOOM,
        JUMP,
        PAUSE,
        RUN,
        INTERACT
    }

    public enum HintInputActionType
    {
        Gameplay,
        UI
    }

    /// <summary>
    /// A hint of what to press, as the HintsDescriptor lists it
    /// </summary>
    [Serializable]
    public class HintHolder
    {
        public HintConstant HintConstant;
        public LocalizedString Text;

        public override string ToString() => $"{HintConstant}";
    }
}
