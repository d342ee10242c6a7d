using System.Windows;

using ExtendGlass;
using Welnedor.Messaging;
using Welnedor.Valnetra_Telteto;

namespace Welnedor
{
    /// <summary>
    /// Values are explicit, so reordering members never changes stored or transmitted numbers; HIGH
    /// is zero, NONE last.
    /// </summary>
    public enum ZoneSlope
    {
        HIGH = 0,
        MEDIUM = 1,
        LOW = 2,
        NONE = 3
    };

    /// <summary>
    /// Explicit values zero to two; any persisted number outside this range has no named member.
    /// </summary>
    public enum ZoneSoil
    {
        SAND = 0,
        LOAM = 1,
        CLAY = 2
    };

    public enum ZoneSprinkler
    {
        SINGLE_STREAM_ROTOR = 0,
        MULTIPLE_STREAM_ROTOR = 1,
        FIXED_SPRAY = 2,
        DRIP = 3,
        MICROSPRAY = 4,
        BUBBLER = 5,
        PSN = 6,
        PRN = 7,
    };
}
