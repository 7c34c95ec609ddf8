using System;
using System.Drawing;
using RaltaLia.LVDacEms.LVEmsCommon;

namespace RaltaLia.Instruments.LV8540Ctrl
{
    /// <summary>
    /// What the host saves of the instrument: its settings and its window's position and size.
    /// </summary>
    [Serializable]
    public class LV8540CtrlSerializable : IEmsSerializable
    {
        public LVEms8540.Function LdType;
        public int OpStatus;
        public float Speed;
        public float Torque;
        public Point WindowLocation;
        public Size WindowSize;
    }
}
