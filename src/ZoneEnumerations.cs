namespace Welnedor
{
    /// <summary>
    /// Values are explicit, so reordering members never changes stored or transmitted numbers; HIGH
    /// is zero, NONE last.
    /// </summary>
    public enum ZoneSlope
    {
        NotSpecified = -1,
        HIGH = 0,
        MEDIUM = 1,
        LOW = 2,
        NONE = 3
    };

    /// <summary>
    /// Explicit values zero to two, and NotSpecified -1; any other persisted number has no named member.
    /// </summary>
    public enum ZoneSoil
    {
        NotSpecified = -1,
        SAND = 0,
        LOAM = 1,
        CLAY = 2
    };

    public enum ZoneSprinkler
    {
        NotSpecified = -1,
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
