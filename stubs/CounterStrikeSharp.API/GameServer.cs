// Stand-in for what the game server and the CounterStrikeSharp framework do as the host: start the
// plug-ins and the map, run console lines and chat commands, deaths and respawns, and the clock.
using System.Reflection;
using CounterStrikeSharp.API.Core;
using CounterStrikeSharp.API.Core.Attributes.Registration;
using CounterStrikeSharp.API.Modules.Commands;
using CounterStrikeSharp.API.Modules.Utils;
using Microsoft.Extensions.Logging;

namespace CounterStrikeSharp.API;

/// <summary>
/// The host side of the stand-in server, driven by the start program and the tests.
/// </summary>
public static class GameServer
{
    // Each start begins from an empty server, as a server restart does.
    public static void Start(string gameDirectory, string map, TextWriter console, ILoggerFactory loggers, params BasePlugin[] plugins)
    {
        Server.Output = console;
        Server.Players.Clear();
        Server.Timers.Clear();
        Server.Handlers.Clear();
        Server.Commands.Clear();
        Server.Values.Clear();
        Server.Clock = 0;
        Server.GameDirectory = gameDirectory;
        foreach (var plugin in plugins)
        {
            plugin.Logger = loggers.CreateLogger(plugin.ModuleName);
            plugin.Load(false);
            foreach (var method in plugin.GetType().GetMethods())
            {
                if (method.GetCustomAttribute<ConsoleCommandAttribute>() is { } attribute)
                {
                    Server.Commands[attribute.Command] = method.CreateDelegate<Action<CCSPlayerController?, CommandInfo>>(plugin);
                }
            }
        }
        Server.ChangeLevel(map);
    }

    public static CCSPlayerController Connect(string name)
    {
        var person = new CCSPlayerController(name, false, CsTeam.None);
        Server.Players.Add(person);
        return person;
    }

    // A console line with no player; a player's line is chat, where "!x" runs the command css_x.
    public static void Run(string line, CCSPlayerController? player = null)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (player != null)
        {
            Server.PrintToConsole($"{player.PlayerName}: {line}");
            if (!line.StartsWith('!'))
            {
                return;
            }
            words[0] = "css_" + words[0][1..];
        }
        if (Server.Commands.TryGetValue(words[0], out var command))
        {
            command(player, new CommandInfo(words));
        }
        else if (player == null)
        {
            Server.ExecuteCommand(line);
        }
    }

    // The death goes to the plug-ins' handlers, then the player respawns at once on the spawn point,
    // as on a practice server.
    public static void Kill(CCSPlayerController player)
    {
        var pawn = player.PlayerPawn.Value!;
        Server.PrintToConsole($"{player.PlayerName} died");
        pawn.LifeState = 1;
        foreach (var handler in Server.Handlers.OfType<GameEventHandler<EventPlayerDeath>>().ToList())
        {
            handler(new EventPlayerDeath(player), new GameEventInfo());
        }
        pawn.LifeState = 0;
        pawn.Teleport(new Vector(0f, 0f, 0f), new QAngle(0f, 0f, 0f), null);
    }

    // Moves the server's clock on, running each timer that falls due in the order they fall due.
    public static void Advance(float seconds)
    {
        var end = Server.Clock + seconds;
        while (Server.Timers.Where(timer => timer.Due <= end).MinBy(timer => timer.Due) is { } timer)
        {
            Server.Clock = timer.Due;
            if (timer.Repeat)
            {
                timer.Due += timer.Interval;
            }
            else
            {
                timer.Kill();
            }
            timer.Callback();
        }
        Server.Clock = end;
    }
}
