using System;
using System.Drawing;

namespace RaltaLia.LVDacEms.LVEmsCommon
{
    /// <summary>
    /// The phasor module's settings, colours (packed ARGB) and window layout, as its parent program
    /// saves and restores them.
    /// </summary>
    [Serializable]
    public struct LVPhasorEmsSerializable
    {
        public int VoltDiv, CurrentDiv, ReferencePhasor;
        public OnOffEnumFullText E1, E2, E3, E4, I1, I2, I3, I4;
        public int E1Color, E2Color, E3Color, E4Color, I1Color, I2Color, I3Color, I4Color;
        public int BackgroundColor, GrapheColor;
        public Point WindowLocation;
        public Size WindowSize;
    }
}
