// Stand-in for CounterStrikeSharp's core types: the plug-in base class, the players, their pawns and
// the game events, kept by the in-memory server of Server.cs.
using System.Globalization;
using CounterStrikeSharp.API.Modules.Timers;
using CounterStrikeSharp.API.Modules.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Timer = CounterStrikeSharp.API.Modules.Timers.Timer;

namespace CounterStrikeSharp.API.Core;

/// <summary>
/// The class a plug-in derives from; the host loads it and hands it a logger.
/// </summary>
public abstract class BasePlugin
{
    public abstract string ModuleName { get; }

    public abstract string ModuleVersion { get; }

    public virtual string ModuleAuthor => "";

    public ILogger Logger { get; internal set; } = NullLogger.Instance;

    public virtual void Load(bool hotReload)
    {
    }

    public void RegisterListener<T>(T handler) where T : Delegate => Server.Handlers.Add(handler);

    public void RegisterEventHandler<T>(GameEventHandler<T> handler, HookMode hookMode) => Server.Handlers.Add(handler);

    public Timer AddTimer(float interval, Action callback, TimerFlags? flags = null)
    {
        var timer = new Timer(interval, callback, flags == TimerFlags.REPEAT) { Due = Server.Clock + interval };
        Server.Timers.Add(timer);
        return timer;
    }
}

/// <summary>
/// The server's listener signatures.
/// </summary>
public static class Listeners
{
    public delegate void OnMapStart(string mapName);
}

/// <summary>
/// A plug-in's handler of one game event.
/// </summary>
public delegate HookResult GameEventHandler<T>(T @event, GameEventInfo info);

/// <summary>
/// What a handler tells the server after an event.
/// </summary>
public enum HookResult
{
    Continue,
}

/// <summary>
/// When a handler runs: after the event.
/// </summary>
public enum HookMode
{
    Post,
}

/// <summary>
/// Raised when a player dies.
/// </summary>
public sealed class EventPlayerDeath(CCSPlayerController? userid)
{
    public CCSPlayerController? Userid => userid;
}

/// <summary>
/// Details of a raised game event.
/// </summary>
public sealed class GameEventInfo
{
}

/// <summary>
/// A handle to an entity.
/// </summary>
public sealed class CHandle<T>(T value)
{
    public T? Value => value;
}

/// <summary>
/// A connected player, a person or a bot; what is said to it shows on the server console.
/// </summary>
public sealed class CCSPlayerController
{
    private readonly List<string> _items = new();

    internal CCSPlayerController(string playerName, bool isBot, CsTeam team)
    {
        PlayerName = playerName;
        IsBot = isBot;
        Team = team;
        PlayerPawn = new(new CCSPlayerPawn(playerName));
    }

    public string PlayerName { get; }

    public bool IsBot { get; }

    public bool IsValid { get; internal set; } = true;

    public CsTeam Team { get; set; }

    public CHandle<CCSPlayerPawn> PlayerPawn { get; }

    // The items the player holds.
    public IReadOnlyList<string> Items => _items;

    public void PrintToChat(string message) => Server.PrintToConsole($"[chat {PlayerName}] {message}");

    public void PrintToCenter(string message) => Server.PrintToConsole($"[center {PlayerName}] {message}");

    public void RemoveWeapons() => _items.Clear();

    public void GiveNamedItem(string item) => _items.Add(item);
}

/// <summary>
/// A player's body in the world; where it is moved to shows on the server console.
/// </summary>
public sealed class CCSPlayerPawn(string playerName)
{
    public bool IsValid { get; internal set; } = true;

    // 0 while alive.
    public byte LifeState { get; internal set; }

    public Vector AbsOrigin { get; private set; } = new(0f, 0f, 0f);

    public QAngle AbsRotation { get; private set; } = new(0f, 0f, 0f);

    public void Teleport(Vector? position, QAngle? angles, Vector? velocity)
    {
        AbsOrigin = position ?? AbsOrigin;
        AbsRotation = angles ?? AbsRotation;
        Server.PrintToConsole(string.Create(CultureInfo.InvariantCulture,
            $"{playerName} is at {AbsOrigin.X} {AbsOrigin.Y} {AbsOrigin.Z}, facing {AbsRotation.X} {AbsRotation.Y}"));
    }
}
