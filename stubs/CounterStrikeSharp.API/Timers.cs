// Stand-in for CounterStrikeSharp's timers, run on the clock of the in-memory server (GameServer.Advance).
namespace CounterStrikeSharp.API.Modules.Timers;

/// <summary>
/// A callback due on the server's clock, once or again every interval.
/// </summary>
public sealed class Timer(float interval, Action callback, bool repeat)
{
    internal float Interval => interval;

    internal Action Callback => callback;

    internal bool Repeat => repeat;

    internal double Due { get; set; }

    public void Kill() => Server.Timers.Remove(this);
}

/// <summary>
/// REPEAT runs the timer again every interval.
/// </summary>
public enum TimerFlags
{
    REPEAT = 1,
}
