// Stand-in for CounterStrikeSharp's world types.
namespace CounterStrikeSharp.API.Modules.Utils;

/// <summary>
/// A point or a velocity in the world.
/// </summary>
public sealed class Vector(float x, float y, float z)
{
    public float X => x;

    public float Y => y;

    public float Z => z;
}

/// <summary>
/// Pitch, yaw and roll.
/// </summary>
public sealed class QAngle(float x, float y, float z)
{
    public float X => x;

    public float Y => y;

    public float Z => z;
}

/// <summary>
/// A player's team.
/// </summary>
public enum CsTeam
{
    None = 0,
    Spectator = 1,
    Terrorist = 2,
    CounterTerrorist = 3,
}
