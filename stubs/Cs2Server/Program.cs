// The start: stands in for starting the Counter-Strike 2 dedicated server with the practice plug-in.
// It starts the in-memory server of stubs/CounterStrikeSharp.API on the game folder and map given as
// arguments, connects one person, then runs standard input's lines in real time until it ends or "quit".
using System.Diagnostics;
using System.Globalization;
using CounterStrikeSharp.API;
using CounterStrikeSharp.API.Modules.Utils;
using ElleLix;
using Microsoft.Extensions.Logging;

using var loggers = LoggerFactory.Create(builder => builder.AddConsole());
GameServer.Start(args[0], args[1], Console.Out, loggers, new ElleLixPlugin());
var person = GameServer.Connect("Player");
var clock = Stopwatch.StartNew();
var elapsed = 0.0;
// Console.In reads synchronously, so the next line is awaited on another thread.
var input = Task.Run(Console.ReadLine);
while (true)
{
    // Timers run as time passes while the server waits for the next line.
    await Task.WhenAny(input, Task.Delay(50));
    var now = clock.Elapsed.TotalSeconds;
    GameServer.Advance((float)(now - elapsed));
    elapsed = now;
    if (!input.IsCompleted)
    {
        continue;
    }
    var line = input.Result?.Trim();
    if (line is null or "quit")
    {
        break;
    }
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var bots = Utilities.GetPlayers().Where(player => player.IsBot).ToList();
    try
    {
        switch (words.FirstOrDefault())
        {
            case "jointeam" when words.Length > 1:
                person.Team = (CsTeam)int.Parse(words[1], CultureInfo.InvariantCulture);
                break;
            case "kill":
                GameServer.Kill(person);
                break;
            case "bot_kill":
                bots.ForEach(GameServer.Kill);
                break;
            case "bot_setpos" when words.Length > 3:
                var position = words[1..4].Select(word => float.Parse(word, CultureInfo.InvariantCulture)).ToArray();
                bots.ForEach(bot => bot.PlayerPawn.Value!.Teleport(new Vector(position[0], position[1], position[2]), null, null));
                break;
            default:
                GameServer.Run(line, line.StartsWith('!') ? person : null);
                break;
        }
    }
    catch (FormatException ex)
    {
        Console.WriteLine(ex.Message);
    }
    input = Task.Run(Console.ReadLine);
}
