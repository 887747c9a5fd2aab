/*
 * Runs one-on-one aim drills against a bot on the practice server. It loads the newest drill JSON
 * from the drills directory and keeps the drills for the current map. A chat command then places
 * the human on the recorded victim spot and a bot, added to the other team, on the attacker spot.
 * Each death is scored, and after a short delay the same rep is re-anchored. Session scores go to
 * a pending results file when the drill, map or opponent variant changes, or on stop. The bot
 * profile database is rewritten when the drill file carries a calibration.
 */
using CounterStrikeSharp.API;
using CounterStrikeSharp.API.Core;
using CounterStrikeSharp.API.Core.Attributes.Registration;
using CounterStrikeSharp.API.Modules.Commands;
using CounterStrikeSharp.API.Modules.Timers;
using CounterStrikeSharp.API.Modules.Utils;
using ElleLix.Drills;
using Microsoft.Extensions.Logging;
using Timer = CounterStrikeSharp.API.Modules.Timers.Timer;

namespace ElleLix;

// Reconstructs each drill from the drill file on the practice server: it teleports
// a bot onto the position and angle of a real past death and arms it with the
// recorded weapon. You fight until the fight is decided, then the bot is put back
// onto its anchor to repeat the rep.
public class ElleLixPlugin : BasePlugin
{
    /// <summary>
    /// Delay between a death and the re-anchor, so the player can read the WON/LOST banner first.
    /// </summary>
    private const float RepResetDelaySeconds = 1.5f;
    /// <summary>
    /// Interval of the repeating leash check that runs in hold mode.
    /// </summary>
    private const float HoldCheckSeconds = 0.5f;
    /// <summary>
    /// Compared in squared form against the bot's distance from its anchor, so 160 units becomes
    /// 25600.
    /// </summary>
    private const float HoldLeashUnits = 160f;   // Let the bot shoot and strafe, but keep it on the angle.
    private const float CountdownSeconds = 0.8f; // Bot freezes, you take a beat to aim.

    private DrillFile? _drillFile;
    private IReadOnlyList<DrillEntry> _mapDrills = Array.Empty<DrillEntry>();
    /// <summary>
    /// -1 means no drill is running. The death handler and the hold timer both use this as their
    /// off switch.
    /// </summary>
    private int _activeDrillIndex = -1;
    private bool _holdMode = true; // Hold the anchor until the fight arrives.
    private int _botDifficulty = 3;
    private string _botEdge = "matched";
    /// <summary>
    /// Grows by one for each matched calibrated bot that is added. It is taken modulo the rotation
    /// length, so it never indexes out of range.
    /// </summary>
    private int _matchedVariantIndex;
    /// <summary>
    /// Set once a new botprofile.db has been written. It is never cleared, so calibrated names stay
    /// off until the plugin loads again after a restart.
    /// </summary>
    private bool _profileRestartPending;

    private int _playerWins;
    private int _playerLosses;
    private Timer? _holdTimer;
    /// <summary>
    /// Snapshot of what the running score belongs to. It is captured when a session starts and
    /// consumed by FlushSessionResult.
    /// </summary>
    private DrillEntry? _sessionDrill;
    private string _sessionMap = "";
    private string _sessionVariant = "stock";
    private long _sessionStartedAtMs;

    public override string ModuleName => "SelleRex Practice";
    public override string ModuleVersion => "0.2.0";
    public override string ModuleAuthor => "SelleRex";

    // The newest drill file in this directory is loaded. One file covers every
    // map, so there is no per-map directory.
    private string DrillsDirectory => Path.Combine(
        Server.GameDirectory, "csgo", "addons", "sellerex", "drills");

    // The plugin's file IO: botprofile.db lies outside the addon tree and the
    // results log is this plugin's own writes; the drill file itself stays read-only.
    private string BotProfilePath => Path.Combine(
        Server.GameDirectory, "csgo", "botprofile.db");

    private string PendingResultsPath => Path.Combine(
        Server.GameDirectory, "csgo", "addons", "sellerex", "results",
        "pending-results.json");

    /// <summary>
    /// Hooks map start and player deaths; the death hook runs after the event.
    /// </summary>
    public override void Load(bool hotReload)
    {
        RegisterListener<Listeners.OnMapStart>(OnMapStart);
        RegisterEventHandler<EventPlayerDeath>(OnPlayerDeath, HookMode.Post);
        // On a hot reload the current map has already started, so the map-start listener won't
        // fire for it and the file is loaded directly.
        if (hotReload)
        {
            LoadNewestDrillFile(Server.MapName);
        }
    }

    private void OnMapStart(string mapName)
    {
        // Logs the old map's session before the drill state is cleared, so its score isn't lost.
        FlushSessionResult();
        _activeDrillIndex = -1;
        StopHoldTimer();
        LoadNewestDrillFile(mapName);
    }

    /// <summary>
    /// Picks the JSON file with the latest write time and keeps only the drills for the given map.
    /// On success it also syncs the bot profile.
    /// </summary>
    private void LoadNewestDrillFile(string mapName)
    {
        // Cleared first, so a missing or rejected file leaves no drills loaded rather than stale
        // ones.
        _drillFile = null;
        _mapDrills = Array.Empty<DrillEntry>();

        try
        {
            // Creates the directory if it is absent, so a fresh server gets the folder and takes
            // the "no file" branch.
            Directory.CreateDirectory(DrillsDirectory);
            var newest = new DirectoryInfo(DrillsDirectory)
                .GetFiles("*.json")
                .OrderByDescending(file => file.LastWriteTimeUtc)
                .FirstOrDefault();

            if (newest == null)
            {
                Logger.LogInformation(
                    "[SelleRex] No drill file found in {Directory}. Download one from sellerex.example/practice.",
                    DrillsDirectory);
                return;
            }

            _drillFile = DrillCatalog.Parse(File.ReadAllText(newest.FullName));
            _mapDrills = DrillCatalog.DrillsForMap(_drillFile, mapName);
            Logger.LogInformation(
                "[SelleRex] Loaded {File}: {Count} drill(s) for {Map}.",
                newest.Name, _mapDrills.Count, mapName);
            // Runs only after a successful parse, so a rejected file never touches botprofile.db.
            SyncBotProfileDb();
        }
        catch (DrillCatalogException ex)
        {
            Logger.LogWarning("[SelleRex] Drill file rejected: {Reason}", ex.Message);
        }
        catch (Exception ex)
        {
            Logger.LogWarning("[SelleRex] Drill file load failed: {Reason}", ex.Message);
        }
    }

    [ConsoleCommand("css_drills", "List SelleRex drills, or reload with 'reload'.")]
    public void OnDrillsCommand(CCSPlayerController? player, CommandInfo command)
    {
        // With 'reload' the file is re-read before the list is printed, so the listing reflects
        // the new file.
        if (command.ArgCount > 1 && command.GetArg(1).Equals("reload", StringComparison.OrdinalIgnoreCase))
        {
            LoadNewestDrillFile(Server.MapName);
        }

        if (_mapDrills.Count == 0)
        {
            Reply(player, $"No drills for {Server.MapName}. Put your drill file in addons/sellerex/drills and run !drills reload.");
        }
        else
        {
            Reply(player, $"{_mapDrills.Count} drill(s) for {Server.MapName}:");
            for (var i = 0; i < _mapDrills.Count; i++)
            {
                var drill = _mapDrills[i];
                // Numbers are shown 1-based to match what !drill accepts.
                Reply(player, $"  {i + 1}. {drill.Title} ({drill.Stats.HeadshotRatePercent}% HS)");
            }
        }

        // One file covers every map — point at the others.
        if (_drillFile != null)
        {
            foreach (var map in _drillFile.Maps)
            {
                // Lists only other maps that have at least one drill; the current map is matched
                // case-insensitively.
                if (!map.Map.Equals(Server.MapName, StringComparison.OrdinalIgnoreCase) && map.Drills.Count > 0)
                {
                    Reply(player, $"  … {map.Drills.Count} more on {map.Map} — switch with !drillmap {map.Map}");
                }
            }
        }

        Reply(player, $"Start: !drill <n> · next: !next · bot: !drillmode hold|reactive, !drillbot 0-3 · stop: !stopdrill.");
    }

    [ConsoleCommand("css_drillmap", "Change level to another map from the drill file.")]
    public void OnDrillMapCommand(CCSPlayerController? player, CommandInfo command)
    {
        if (_drillFile == null || command.ArgCount < 2)
        {
            Reply(player, "Usage: !drillmap <map from !drills>.");
            return;
        }
        var requested = command.GetArg(1);
        // Only maps that have drills can be chosen, so changelevel is never sent for an empty
        // entry.
        var target = _drillFile.Maps.FirstOrDefault(map =>
            map.Map.Equals(requested, StringComparison.OrdinalIgnoreCase) && map.Drills.Count > 0);
        if (target == null)
        {
            Reply(player, $"No drills exist for '{requested}'.");
            return;
        }
        // The map name goes straight into a server command, so names containing a separator, quote
        // or whitespace are refused with the same reply as an unknown map.
        if (target.Map.IndexOfAny(new[] { ';', '"', ' ', '\t', '\r', '\n' }) >= 0)
        {
            Reply(player, $"No drills exist for '{requested}'.");
            return;
        }
        Reply(player, $"Switching to {target.Map} ({target.Drills.Count} drills)…");
        Server.ExecuteCommand($"changelevel {target.Map}");
    }

    [ConsoleCommand("css_drill", "Start a SelleRex drill by number.")]
    public void OnDrillCommand(CCSPlayerController? player, CommandInfo command)
    {
        if (player == null || !player.IsValid)
        {
            return;
        }
        // Accepts 1 to Count. With no drills loaded, every number fails and only the usage line is
        // shown.
        if (command.ArgCount < 2 || !int.TryParse(command.GetArg(1), out var number) || number < 1 || number > _mapDrills.Count)
        {
            Reply(player, $"Usage: !drill <1-{_mapDrills.Count}> (see !drills).");
            return;
        }
        StartDrill(player, number - 1);
    }

    [ConsoleCommand("css_next", "Advance to the next SelleRex drill.")]
    public void OnNextCommand(CCSPlayerController? player, CommandInfo command)
    {
        if (player == null || _mapDrills.Count == 0)
        {
            return;
        }
        // Wraps to the first drill after the last. With no active drill (-1), (−1 + 1 + n) % n
        // gives 0, so !next starts drill 1.
        StartDrill(player, (_activeDrillIndex + 1 + _mapDrills.Count) % _mapDrills.Count);
    }

    [ConsoleCommand("css_drillmode", "Switch bot mode: hold (leashed to the angle) or reactive (vanilla AI).")]
    public void OnModeCommand(CCSPlayerController? player, CommandInfo command)
    {
        if (command.ArgCount >= 2)
        {
            // Any argument other than "reactive" switches to hold mode. With no argument the
            // current mode is only reported.
            _holdMode = !command.GetArg(1).Equals("reactive", StringComparison.OrdinalIgnoreCase);
        }
        Reply(player, $"Bot mode: {(_holdMode ? "hold" : "reactive")}.");
    }

    [ConsoleCommand("css_drillbot", "Set bot difficulty 0 (easy) to 3 (elite). Applies from the next rep.")]
    public void OnBotDifficultyCommand(CCSPlayerController? player, CommandInfo command)
    {
        // Out-of-range or non-numeric input leaves the difficulty unchanged, and the current value
        // is still reported.
        if (command.ArgCount >= 2 && int.TryParse(command.GetArg(1), out var difficulty)
            && difficulty >= 0 && difficulty <= 3)
        {
            _botDifficulty = difficulty;
        }
        Reply(player, $"Bot difficulty: {_botDifficulty}. Restart the drill (!drill) to apply.");
    }

    [ConsoleCommand("css_drilledge", "Pick the calibrated opponent: easier, matched, or harder.")]
    public void OnEdgeCommand(CCSPlayerController? player, CommandInfo command)
    {
        if (_drillFile?.BotProfile == null)
        {
            Reply(player, "No skill calibration in the drill file — download a fresh one from sellerex.example/practice.");
            return;
        }
        if (command.ArgCount >= 2)
        {
            // Lower-cased so that "Harder" is accepted. Unknown words are ignored and the current
            // choice is reported.
            var edge = command.GetArg(1).ToLowerInvariant();
            if (edge is "easier" or "matched" or "harder")
            {
                _botEdge = edge;
            }
        }
        Reply(player, $"Calibrated opponent: {_botEdge} ({_drillFile.BotProfile.CalibrationLabel}). Restart the drill to apply.");
    }

    // Keeps the practice server's botprofile.db in step with the active file.
    // Bot profiles are read once at server start, so a changed profile needs
    // one server restart before it takes effect.
    private void SyncBotProfileDb()
    {
        // Without a calibration in the file the existing botprofile.db is left alone.
        var profile = _drillFile?.BotProfile;
        if (profile == null)
        {
            return;
        }
        try
        {
            var wanted = BotProfileDb.Build(profile);
            // A missing file counts as empty, so the first sync always writes the file and sets
            // the restart flag.
            var current = File.Exists(BotProfilePath) ? File.ReadAllText(BotProfilePath) : "";
            // Writes only when the text differs, so reloading an unchanged file doesn't ask for
            // another restart.
            if (!string.Equals(wanted, current, StringComparison.Ordinal))
            {
                File.WriteAllText(BotProfilePath, wanted);
                _profileRestartPending = true;
                Logger.LogInformation(
                    "[SelleRex] Wrote calibrated botprofile.db ({Label}); restart the practice server once to load it.",
                    profile.CalibrationLabel);
            }
        }
        catch (Exception ex)
        {
            Logger.LogWarning("[SelleRex] botprofile.db write failed: {Reason}", ex.Message);
        }
    }

    // The named calibrated variant for the chosen opponent, or null (stock AI) when
    // no calibration is loaded or the profile hasn't been swapped in yet (restart pending).
    private string? CalibratedBotName()
    {
        // Returning null makes StartDrill add an unnamed bot, which uses the plain bot_difficulty
        // setting.
        if (_drillFile?.BotProfile == null || _profileRestartPending)
        {
            return null;
        }
        // Matched cycles through the rotation. With a rotation of three names, for example,
        // successive matched reps use entries 0, 1, 2, 0 and so on.
        return _botEdge switch
        {
            "easier" => "FLEasier",
            "harder" => "FLHarder",
            _ => BotProfileDb.MatchedRotation[_matchedVariantIndex % BotProfileDb.MatchedRotation.Count],
        };
    }

    [ConsoleCommand("css_stopdrill", "Stop the active SelleRex drill.")]
    public void OnStopCommand(CCSPlayerController? player, CommandInfo command)
    {
        // The score is flushed, but the counters are not reset here. The next new session in
        // StartDrill zeroes them.
        FlushSessionResult();
        _activeDrillIndex = -1;
        StopHoldTimer();
        // Removes the bot; the hold timer was already stopped, so no leash check fires afterwards.
        Server.ExecuteCommand("bot_kick");
        Reply(player, $"Drill stopped. Score this session: {_playerWins}W / {_playerLosses}L.");
    }

    // Appends the finished session's score to the pending results log.
    private void FlushSessionResult()
    {
        // Nothing is logged unless a session is recorded and at least one rep was decided.
        var drill = _sessionDrill;
        if (drill == null || _playerWins + _playerLosses == 0)
        {
            return;
        }
        // Cleared before the write, so a later call can't log the same session twice, even if this
        // write throws.
        _sessionDrill = null;
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PendingResultsPath)!);
            var existing = File.Exists(PendingResultsPath)
                ? File.ReadAllText(PendingResultsPath)
                : null;
            // The whole file is rewritten with the text that ResultsLog.Append builds from the
            // existing contents (null when absent) plus the new entry.
            File.WriteAllText(PendingResultsPath, ResultsLog.Append(existing, new DrillSessionResult
            {
                DrillId = drill.Id,
                Map = _sessionMap,
                BotVariant = _sessionVariant,
                Wins = _playerWins,
                Losses = _playerLosses,
                StartedAt = _sessionStartedAtMs,
                EndedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            }));
        }
        catch (Exception ex)
        {
            Logger.LogWarning("[SelleRex] results log write failed: {Reason}", ex.Message);
        }
    }

    // Maps a calibrated bot name to the variant recorded with the session result.
    private static string VariantFromBotName(string? calibratedName) => calibratedName switch
    {
        "FLMatched" => "matched",
        "FLTwitchy" => "twitchy",
        "FLSteady" => "steady",
        "FLEasier" => "easier",
        "FLHarder" => "harder",
        _ => "stock",
    };

    private void StartDrill(CCSPlayerController player, int index)
    {
        // Spectators are refused because the bot is added to the team opposite the player's.
        if (player.Team is not (CsTeam.Terrorist or CsTeam.CounterTerrorist))
        {
            Reply(player, "Join a team first — drills need you on CT or T.");
            return;
        }

        var drill = _mapDrills[index];
        // A new index or a new opponent variant means a new session: the old score is flushed and
        // reset, so each result is logged under the bot it was scored against. Re-running the same
        // drill number against the same variant keeps the running score and the session start time.
        var startsNewSession = index != _activeDrillIndex || VariantFromBotName(CalibratedBotName()) != _sessionVariant;
        _activeDrillIndex = index;
        if (startsNewSession)
        {
            FlushSessionResult();
            _playerWins = 0;
            _playerLosses = 0;
            Reply(player, $"Drill: {drill.Title} — {drill.Stats.RecentDeaths} recent deaths across {drill.Stats.MatchCount} matches.");
        }

        // Any earlier bot is kicked first, so AnchorRep's "first bot found" is the one added
        // below.
        Server.ExecuteCommand("bot_kick");
        // Difficulty first: bot_difficulty applies when a bot joins.
        Server.ExecuteCommand($"bot_difficulty {_botDifficulty}");
        // Stops auto-balance, team limits and join delays from blocking or moving the bot added
        // next.
        Server.ExecuteCommand("mp_autoteambalance 0; mp_limitteams 0; bot_join_after_player 0");
        // The bot always goes to the opposite team: a CT player faces a T bot, and a T player
        // faces a CT bot.
        var addCommand = player.Team == CsTeam.CounterTerrorist ? "bot_add_t" : "bot_add_ct";
        var calibratedName = CalibratedBotName();
        Server.ExecuteCommand(calibratedName == null ? addCommand : $"{addCommand} {calibratedName}");
        // The rotation advances only after a matched calibrated bot is added. Easier, harder and
        // stock bots leave it where it is.
        if (calibratedName != null && _botEdge == "matched")
        {
            _matchedVariantIndex++;
        }

        // The session context is recorded only when a new session begins, so repeats keep the
        // original start time.
        if (startsNewSession)
        {
            _sessionDrill = drill;
            _sessionMap = Server.MapName;
            _sessionVariant = VariantFromBotName(calibratedName);
            _sessionStartedAtMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        if (startsNewSession)
        {
            if (calibratedName != null && _drillFile?.BotProfile is { } calibration)
            {
                Reply(player, $"Opponent: {_botEdge} ({calibratedName}) — {calibration.CalibrationLabel}.");
            }
            else if (_profileRestartPending)
            {
                Reply(player, "Calibrated bot profile written — restart the practice server once to enable it (using stock difficulty until then).");
            }
        }

        // Gives the server 0.3 seconds to spawn the added bot before positions are set.
        AddTimer(0.3f, () => AnchorRep(player, drill));
    }

    /// <summary>
    /// Sets up one rep by placing both players, arming the bot and running the countdown. In hold
    /// mode it also restarts the leash timer. It is called after StartDrill and again after each
    /// death.
    /// </summary>
    private void AnchorRep(CCSPlayerController player, DrillEntry drill)
    {
        // The player may have left or have no live pawn during the delay; in that case the rep is
        // skipped silently.
        if (!player.IsValid || player.PlayerPawn.Value is not { IsValid: true } playerPawn)
        {
            return;
        }
        var bot = Utilities.GetPlayers().FirstOrDefault(candidate => candidate.IsValid && candidate.IsBot);
        if (bot?.PlayerPawn.Value is not { IsValid: true } botPawn)
        {
            Reply(player, "No bot spawned yet — run the drill again.");
            return;
        }

        // Freezes bots first so the bot can't move or fire while it is being teleported and armed.
        Server.ExecuteCommand("bot_stop 1");
        Teleport(playerPawn, drill.Victim);
        Teleport(botPawn, drill.Attacker);
        // Falls back to an AK-47 when the recorded death has no weapon.
        EquipBot(bot, drill.Attacker.Weapon ?? "weapon_ak47");
        EquipPlayerArmor(player);
        Server.ExecuteCommand("mp_freezetime 0");

        // Bot frozen while this shows — the player owns the first beat.
        player.PrintToCenter("Ready…");
        // After 0.8 seconds bots are released. The GO banner is shown only if the player is still
        // connected.
        AddTimer(CountdownSeconds, () =>
        {
            Server.ExecuteCommand("bot_stop 0");
            if (player.IsValid)
            {
                player.PrintToCenter("GO!");
            }
        });

        // Each rep replaces the previous leash timer, so only one ever runs.
        StopHoldTimer();
        if (_holdMode)
        {
            // The anchor uses the same 4-unit lift as Teleport, so a freshly placed bot starts at
            // distance 0.
            var anchor = new Vector(
                (float)drill.Attacker.Position[0], (float)drill.Attacker.Position[1], (float)drill.Attacker.Position[2] + 4f);
            _holdTimer = AddTimer(HoldCheckSeconds, () =>
            {
                // The timer stops itself once the drill is stopped or the map changes.
                if (_activeDrillIndex < 0)
                {
                    StopHoldTimer();
                    return;
                }
                // Skips ticks while the bot is gone or its pawn's LifeState isn't 0, so a dead bot
                // isn't dragged back before the re-anchor.
                if (!bot.IsValid || bot.PlayerPawn.Value is not { IsValid: true, LifeState: 0 } pawn)
                {
                    return;
                }
                if (pawn.AbsOrigin is not { } origin)
                {
                    return;
                }
                var dx = origin.X - anchor.X;
                var dy = origin.Y - anchor.Y;
                var dz = origin.Z - anchor.Z;
                // Example: a drift of 120 units on x and 120 on y gives 14400 + 14400 = 28800,
                // which exceeds 25600, so the bot is snapped back onto its recorded angle.
                if (dx * dx + dy * dy + dz * dz > HoldLeashUnits * HoldLeashUnits)
                {
                    Teleport(pawn, drill.Attacker);
                }
            }, TimerFlags.REPEAT);
        }
    }

    private static void Teleport(CCSPlayerPawn pawn, DrillActor actor)
    {
        // The actor is lifted 4 units on z and given the recorded pitch and yaw with zero roll.
        // Velocity is zeroed so no movement carries over.
        pawn.Teleport(
            new Vector((float)actor.Position[0], (float)actor.Position[1], (float)actor.Position[2] + 4f),
            new QAngle((float)actor.Angles[0], (float)actor.Angles[1], 0f),
            new Vector(0f, 0f, 0f));
    }

    private static void EquipBot(CCSPlayerController bot, string weaponEntity)
    {
        // Strips the bot's inventory first so it fights only with the recorded weapon.
        bot.RemoveWeapons();
        bot.GiveNamedItem(weaponEntity);
    }

    private static void EquipPlayerArmor(CCSPlayerController player)
    {
        player.GiveNamedItem("item_assaultsuit");
    }

    /// <summary>
    /// Scores each death during an active drill and schedules the next rep of the same drill.
    /// </summary>
    private HookResult OnPlayerDeath(EventPlayerDeath @event, GameEventInfo info)
    {
        // The upper bound also covers an index left over from a drill list that has since been
        // replaced.
        if (_activeDrillIndex < 0 || _activeDrillIndex >= _mapDrills.Count)
        {
            return HookResult.Continue;
        }
        var victim = @event.Userid;
        if (victim == null || !victim.IsValid)
        {
            return HookResult.Continue;
        }

        // Any bot death counts as a win and any human death as a loss; the killer is not checked.
        if (victim.IsBot)
        {
            _playerWins++;
        }
        else
        {
            _playerLosses++;
        }

        // Takes the first connected human; the banner and the re-anchor go to that player.
        var human = Utilities.GetPlayers().FirstOrDefault(candidate => candidate.IsValid && !candidate.IsBot);
        if (human == null)
        {
            return HookResult.Continue;
        }
        human.PrintToCenter(victim.IsBot
            ? $"WON — {_playerWins}W / {_playerLosses}L"
            : $"LOST — {_playerWins}W / {_playerLosses}L");

        // Captured so the delayed reset is dropped if the player switches or stops the drill
        // within the 1.5 seconds.
        var drillIndex = _activeDrillIndex;
        AddTimer(RepResetDelaySeconds, () =>
        {
            if (_activeDrillIndex == drillIndex && human.IsValid)
            {
                AnchorRep(human, _mapDrills[drillIndex]);
            }
        });
        return HookResult.Continue;
    }

    private void StopHoldTimer()
    {
        _holdTimer?.Kill();
        _holdTimer = null;
    }

    /// <summary>
    /// Replies in chat to a connected player. Commands with no valid player, such as those typed in
    /// the server console, print to the server console instead.
    /// </summary>
    private static void Reply(CCSPlayerController? player, string message)
    {
        if (player != null && player.IsValid)
        {
            player.PrintToChat($" [SelleRex] {message}");
        }
        else
        {
            Server.PrintToConsole($"[SelleRex] {message}");
        }
    }
}
