/*
 * Runs the ElleLix plug-in end to end through GameServer. Each test writes drill files into its
 * own temporary game folder and starts the server on de_dust2 with one person on CT. It then sends
 * chat commands, advances the clock and kills players. It checks the console text, the positions,
 * the items held and the files the plug-in writes. Shows clears the console buffer first, so each
 * check sees only the output of one action. Lines starting with "> " are console commands echoed
 * by the server.
 */
using System.Text.Json.Nodes;
using CounterStrikeSharp.API;
using CounterStrikeSharp.API.Core;
using CounterStrikeSharp.API.Modules.Utils;
using ElleLix;
using ElleLix.Drills;
using Microsoft.Extensions.Logging.Abstractions;
using static Tests.DrillsTests;

namespace Tests;

// The plug-in as the stand-in server starts it, on a temporary game folder, with one person on CT.
public sealed class ElleLixPluginTests : IDisposable
{
    /// <summary>
    /// The example's first drill positions for the person and the bot, with z raised by 4. The
    /// tests expect both players to be placed at exactly these points.
    /// </summary>
    private static readonly (float, float, float) VictimSpot = (1187f, 620.5f, 1.9f + 4f);
    private static readonly (float, float, float) AttackerSpot = (1310.2f, -180f, -8.4f + 4f);

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh folder, and Dispose
    /// deletes it.
    /// </summary>
    private readonly string _game = Directory.CreateTempSubdirectory().FullName;
    private readonly StringWriter _console = new();
    /// <summary>
    /// Assigned by StartServer, and null until it runs.
    /// </summary>
    private CCSPlayerController _person = null!;

    /// <summary>
    /// Single throws unless exactly one bot is connected, so each use also checks that the drill
    /// left a single opponent.
    /// </summary>
    private static CCSPlayerController Bot => Utilities.GetPlayers().Single(player => player.IsBot);

    public void Dispose() => Directory.Delete(_game, true);

    // Each file written is newer than those before it by the given minutes.
    private void WriteDrills(string json, string name = "drills.json", int minutes = 0)
    {
        var path = Path.Combine(_game, "csgo", "addons", "sellerex", "drills", name);
        // Creating a folder that already exists does nothing, so several files can be written in
        // one test.
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, json);
        File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(minutes));
    }

    private void StartServer()
    {
        // Start clears players, timers, handlers and commands, so a second call in one test acts
        // as a server restart.
        GameServer.Start(_game, "de_dust2", _console, NullLoggerFactory.Instance, new ElleLixPlugin());
        _person = GameServer.Connect("Player");
        // A team is needed: a spectator's !drill is refused.
        _person.Team = CsTeam.CounterTerrorist;
    }

    // What the server shows while the action runs.
    private string Shows(Action action)
    {
        _console.GetStringBuilder().Clear();
        action();
        return _console.ToString();
    }

    /// <summary>
    /// Sent as chat, so a line runs only when it starts with "!", which GameServer turns into a
    /// css_ command.
    /// </summary>
    private string Say(string line) => Shows(() => GameServer.Run(line, _person));

    private string Wait(float seconds) => Shows(() => GameServer.Advance(seconds));

    private static (float, float, float) At(CCSPlayerController player)
    {
        var origin = player.PlayerPawn.Value!.AbsOrigin;
        return (origin.X, origin.Y, origin.Z);
    }

    /// <summary>
    /// Throws if the plug-in has not yet written the pending results file.
    /// </summary>
    private JsonArray Results() => JsonNode.Parse(File.ReadAllText(
        Path.Combine(_game, "csgo", "addons", "sellerex", "results", "pending-results.json")))!.AsArray();

    [Fact]
    public void StartLoadsTheNewestFileAndReloadReadsTheFolderAgain()
    {
        // old.json is ten minutes older and carries a different title. The listing of the original
        // title shows that the newest file was chosen.
        WriteDrills(Variant(file => file["maps"]![0]!["drills"]![0]!["title"] = "Older title"), "old.json", -10);
        WriteDrills(Example, "example.json");
        StartServer();

        var listed = Say("!drills");
        Assert.Contains("1. Long A, AWP from pit (35% HS)", listed);
        // Drills on other maps are only counted and point to !drillmap.
        Assert.Contains("… 1 more on de_mirage — switch with !drillmap de_mirage", listed);

        WriteDrills(Variant(file => file["maps"]![0]!["drills"]![0]!["title"] = "Newer title"), "newer.json", 10);
        Assert.Contains("1. Newer title (35% HS)", Say("!drills reload"));

        // The newest file now has no maps, so it fails the catalog checks. After reload, the test
        // expects no drills on de_dust2.
        WriteDrills("""{ "maps": [] }""", "rejected.json", 20);
        Assert.Contains("No drills for de_dust2", Say("!drills reload"));
    }

    [Fact]
    public void DrillMapChangesLevelOnlyToASafeMapOfTheFile()
    {
        WriteDrills(Example);
        StartServer();

        // de_nuke is not in the file, so no console command may run.
        Assert.DoesNotContain("> ", Say("!drillmap de_nuke"));
        Assert.Contains("> changelevel de_mirage", Say("!drillmap de_mirage"));
        Assert.Equal("de_mirage", Server.MapName);
        Assert.Contains("1. Window to short", Say("!drills"));

        // The server splits console lines on ';', so this name would run "changelevel de_dust2"
        // and then "quit". The test expects a refusal with no console line at all.
        WriteDrills(Variant(file => file["maps"]![0]!["map"] = "de_dust2;quit"), "unsafe.json", 10);
        Say("!drills reload");
        var refused = Say("!drillmap de_dust2;quit");
        Assert.Contains("No drills exist for 'de_dust2;quit'", refused);
        Assert.DoesNotContain("> ", refused);
    }

    [Fact]
    public void DrillPlacesBothOnTheRecordedSpotsArmedThenCountsDown()
    {
        WriteDrills(Example);
        StartServer();

        // The bots are kicked, the default difficulty 3 is set, and any further commands run
        // before one T bot is added.
        Assert.Matches("> bot_kick\n> bot_difficulty 3\n(> .*\n)*> bot_add_t\n", Say("!drill 1"));
        // After 0.3 s both players stand at the recorded spots and the bot is armed. After another
        // 0.8 s the bot is released and GO! appears.
        var ready = Wait(0.3f);
        Assert.Equal((VictimSpot, AttackerSpot), (At(_person), At(Bot)));
        var angles = Bot.PlayerPawn.Value!.AbsRotation;
        // The recorded pitch and yaw are applied to the bot.
        Assert.Equal((-0.5f, 96f), (angles.X, angles.Y));
        Assert.Equal(new[] { "weapon_awp" }, Bot.Items);
        Assert.Contains("item_assaultsuit", _person.Items);
        Assert.Contains("Ready…", ready);
        var go = Wait(0.8f);
        Assert.Contains("> bot_stop 0", go);
        Assert.Contains("GO!", go);

        Say("!drill 2");
        Wait(0.3f);
        Assert.Equal(new[] { "weapon_ak47" }, Bot.Items);

        // de_dust2 has two drills, so 9 is out of range and the usage message shows 1-2.
        Assert.Contains("Usage: !drill <1-2>", Say("!drill 9"));
        _person.Team = CsTeam.Spectator;
        Assert.Contains("Join a team first", Say("!drill 1"));
    }

    [Fact]
    public void NextStartsTheFirstDrillAndWrapsAfterTheLast()
    {
        WriteDrills(Example);
        StartServer();

        // The first !next starts drill 1, the second starts drill 2, and the third wraps back to
        // drill 1.
        Assert.Contains("Drill: Long A", Say("!next"));
        Assert.Contains("Drill: Mid doors cross", Say("!next"));
        Assert.Contains("Drill: Long A", Say("!next"));
    }

    [Fact]
    public void DeathsScoreTheFightAndTheRepStartsAgain()
    {
        WriteDrills(Example);
        StartServer();
        // Reactive, so that no leash puts the bot back.
        Say("!drillmode reactive");
        Say("!drill 1");
        // 1.1 s covers both the placement and the countdown, so the fight has started.
        Wait(1.1f);

        Assert.Contains("WON — 1W / 0L", Shows(() => GameServer.Kill(Bot)));
        // After a death, the rep starts again within 1.5 s with both players back on their spots.
        Wait(1.5f);
        Assert.Equal((VictimSpot, AttackerSpot), (At(_person), At(Bot)));
        Assert.Contains("LOST — 1W / 1L", Shows(() => GameServer.Kill(_person)));
    }

    [Fact]
    public void HoldModeLeashesTheBotAndReactiveLetsItGo()
    {
        WriteDrills(Example);
        StartServer();
        var moved = new Vector(1310.2f, 20f, -4.4f);
        Say("!drill 1");
        Wait(0.3f);

        // The bot is moved away during the countdown. In the default hold mode, it is back on its
        // spot 0.5 s later.
        Bot.PlayerPawn.Value!.Teleport(moved, null, null);
        Wait(0.5f);
        Assert.Equal(AttackerSpot, At(Bot));

        Say("!drillmode reactive");
        Say("!drill 1");
        Wait(0.3f);
        Bot.PlayerPawn.Value!.Teleport(moved, null, null);
        // In reactive mode, the bot is left where it was moved.
        Wait(1f);
        Assert.Equal((moved.X, moved.Y, moved.Z), At(Bot));
    }

    [Fact]
    public void DrillBotSetsTheDifficultyOfTheNextStart()
    {
        WriteDrills(Example);
        StartServer();

        // The difficulty applies to the next start's bot_difficulty line.
        Say("!drillbot 1");
        Assert.Contains("> bot_difficulty 1", Say("!drill 1"));
        // 7 is refused, and the difficulty stays at 1.
        Assert.Contains("Bot difficulty: 1.", Say("!drillbot 7"));
    }

    [Fact]
    public void CalibratedProfileIsWrittenThenUsedAfterOneRestart()
    {
        // With no botProfile in the file, !drilledge reports that there is no calibration.
        WriteDrills(Variant(file => file.AsObject().Remove("botProfile")));
        StartServer();
        Assert.Contains("No skill calibration", Say("!drilledge"));

        WriteDrills(Example, "calibrated.json", 10);
        Say("!drills reload");
        var profilePath = Path.Combine(_game, "csgo", "botprofile.db");
        // Reloading a calibrated file writes botprofile.db with exactly the text that Build
        // produces.
        Assert.Equal(BotProfileDb.Build(DrillCatalog.Parse(Example).BotProfile!), File.ReadAllText(profilePath));
        // The new profile only takes effect after a restart, so this start still adds an unnamed
        // bot.
        var pending = Say("!drill 1");
        Assert.Contains("restart the practice server once", pending);
        Assert.Contains("> bot_add_t\n", pending);

        // The file time is moved into the past. The unchanged time after the restart proves that
        // the identical profile was not rewritten.
        var written = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        File.SetLastWriteTimeUtc(profilePath, written);
        StartServer();
        Assert.Equal(written, File.GetLastWriteTimeUtc(profilePath));
        var matched = Say("!drill 1");
        // Each start takes the next name in the matched rotation, so drill 2 gets FLTwitchy.
        Assert.Contains("> bot_add_t FLMatched", matched);
        Assert.Contains("Opponent: matched (FLMatched) — calibrated on your last 20 matches.", matched);
        Assert.Contains("> bot_add_t FLTwitchy", Say("!drill 2"));
        Say("!drilledge harder");
        // !drilledge picks a fixed variant instead of the rotation.
        Assert.Contains("> bot_add_t FLHarder", Say("!drill 1"));

        // Restarting the same drill against another opponent logs each opponent's score apart.
        Wait(0.3f);
        GameServer.Kill(Bot);
        Say("!drilledge easier");
        Say("!drill 1");
        Wait(0.3f);
        GameServer.Kill(Bot);
        Say("!stopdrill");
        Assert.Equal(new[] { "harder 1", "easier 1" }, Results().Select(result => $"{result!["botVariant"]} {result["wins"]}"));
    }

    [Fact]
    public void FinishedSessionsGoIntoThePendingResults()
    {
        WriteDrills(Example);
        StartServer();
        Say("!drill 1");
        Wait(0.3f);
        // One bot death and one person death score 1W / 1L.
        GameServer.Kill(Bot);
        GameServer.Kill(_person);

        var stopped = Say("!stopdrill");
        Assert.Contains("> bot_kick", stopped);
        Assert.Contains("Drill stopped. Score this session: 1W / 1L.", stopped);

        // A session with no fight is not written; a map change writes the running one.
        Say("!drill 2");
        // A session stopped before any death writes no result.
        Say("!stopdrill");
        Say("!drill 2");
        Wait(0.3f);
        GameServer.Kill(Bot);
        // Changing the map ends the running session with 1W / 0L and writes it to the log.
        Say("!drillmap de_mirage");

        Assert.Equal(
            new[] { "dust2-long-a de_dust2 stock 1 1", "dust2-mid-doors de_dust2 stock 1 0" },
            Results().Select(result => $"{result!["drillId"]} {result["map"]} {result["botVariant"]} {result["wins"]} {result["losses"]}"));
    }
}
