// Stand-in for the CounterStrikeSharp framework and the Counter-Strike 2 game server: one in-memory
// server holding the map, the players, the plug-ins' commands, listeners and timers, and a console.
using CounterStrikeSharp.API.Core;
using CounterStrikeSharp.API.Modules.Commands;
using CounterStrikeSharp.API.Modules.Utils;
using Timer = CounterStrikeSharp.API.Modules.Timers.Timer;

namespace CounterStrikeSharp.API;

/// <summary>
/// The running game server: its game folder, map and console.
/// </summary>
public static class Server
{
    internal static TextWriter Output = TextWriter.Null;
    internal static readonly List<CCSPlayerController> Players = new();
    internal static readonly List<Timer> Timers = new();
    internal static readonly List<Delegate> Handlers = new();
    internal static readonly Dictionary<string, Action<CCSPlayerController?, CommandInfo>> Commands = new();
    internal static readonly Dictionary<string, string> Values = new();
    internal static double Clock;

    public static string GameDirectory { get; internal set; } = "";

    public static string MapName { get; private set; } = "";

    public static void PrintToConsole(string message) => Output.WriteLine(message);

    public static void ExecuteCommand(string command)
    {
        foreach (var line in command.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            PrintToConsole($"> {line}");
            var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var argument = words.ElementAtOrDefault(1);
            switch (words[0])
            {
                case "changelevel" when argument != null:
                    ChangeLevel(argument);
                    break;
                case "bot_add_t" or "bot_add_ct":
                    Players.Add(new CCSPlayerController(argument ?? "Bot", true,
                        words[0] == "bot_add_t" ? CsTeam.Terrorist : CsTeam.CounterTerrorist));
                    break;
                case "bot_kick":
                    foreach (var bot in Players.Where(player => player.IsBot).ToList())
                    {
                        bot.IsValid = false;
                        bot.PlayerPawn.Value!.IsValid = false;
                        Players.Remove(bot);
                    }
                    break;
                // Any other command sets a value that the server keeps; the bare name shows it.
                case var name when argument != null:
                    Values[name] = argument;
                    break;
                case var name:
                    PrintToConsole(Values.TryGetValue(name, out var value) ? $"{name} = {value}" : $"Unknown command: {name}");
                    break;
            }
        }
    }

    internal static void ChangeLevel(string map)
    {
        MapName = map;
        foreach (var listener in Handlers.OfType<Listeners.OnMapStart>().ToList())
        {
            listener(map);
        }
    }
}

/// <summary>
/// Looks up the server's entities.
/// </summary>
public static class Utilities
{
    public static List<CCSPlayerController> GetPlayers() => Server.Players.ToList();
}
