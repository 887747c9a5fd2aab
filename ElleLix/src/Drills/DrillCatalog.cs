/*
 * Turns drill-file JSON into a DrillFile, or throws a DrillCatalogException whose message gives
 * the reason. A file is rejected when it lacks at least one map, a map's name or drill list, a
 * drill's fields, three-number positions, two or more angles, or, when a bot profile is present,
 * any part of that profile. Parse stops at the first failure, and DrillsForMap looks up drills in
 * a parsed file.
 */
using System.Text.Json;

namespace ElleLix.Drills;

/// <summary>
/// Reads and checks the drill file.
/// </summary>
public static class DrillCatalog
{
    // The site writes camelCase names; the results log is written the same way.
    internal static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { WriteIndented = true };

    public static DrillFile Parse(string json)
    {
        DrillFile? file;
        try
        {
            // A property missing from the JSON leaves its record value null, so the checks below
            // catch missing data.
            file = JsonSerializer.Deserialize<DrillFile>(json, Json);
        }
        catch (JsonException ex)
        {
            // Malformed JSON is turned into the same exception type, so callers handle only one
            // kind of failure.
            throw new DrillCatalogException($"not a drill file ({ex.Message})");
        }
        // Covers a null result from the JSON literal null, a missing maps array, and an empty one
        // such as { "maps": [] }.
        if (file?.Maps is not { Count: > 0 })
        {
            throw new DrillCatalogException("the file has no maps");
        }
        foreach (var map in file.Maps)
        {
            if (map?.Map == null || map.Drills == null)
            {
                throw new DrillCatalogException("a map lacks its name or drills");
            }
            foreach (var drill in map.Drills)
            {
                if (drill?.Id == null || drill.Title == null || drill.Stats == null || drill.Victim == null || drill.Attacker == null)
                {
                    throw new DrillCatalogException($"a drill on {map.Map} lacks id, title, stats, victim or attacker");
                }
                // The plug-in reads Position[0..2] and Angles[0..1].
                if (new[] { drill.Victim, drill.Attacker }.Any(actor => actor.Position is not { Length: 3 } || actor.Angles is not { Length: >= 2 }))
                {
                    // For example, a victim position of [1.0, 2.0] fails here, while angles with
                    // three numbers pass.
                    throw new DrillCatalogException($"drill {drill.Id}: a position needs three numbers and angles at least two");
                }
            }
        }
        // The plug-in may ask for any variant.
        if (file.BotProfile is { } profile
            && (profile.CalibrationLabel == null || profile.Variants is not { Matched: not null, Twitchy: not null, Steady: not null, Easier: not null, Harder: not null }))
        {
            throw new DrillCatalogException("the botProfile lacks its calibrationLabel or one of its five variants");
        }
        return file;
    }

    /// <summary>
    /// The first map whose name matches, ignoring case, is used. An unknown map gives an empty
    /// list, never null.
    /// </summary>
    public static IReadOnlyList<DrillEntry> DrillsForMap(DrillFile file, string map) =>
        file.Maps.FirstOrDefault(entry => entry.Map.Equals(map, StringComparison.OrdinalIgnoreCase))?.Drills
        ?? Array.Empty<DrillEntry>();
}

/// <summary>
/// A drill file that cannot be used; the message says why.
/// </summary>
public sealed class DrillCatalogException(string message) : Exception(message);
