using System.Text.Json;

namespace ElleLix.Drills;

/// <summary>
/// The pending results log: one JSON array of every finished session.
/// </summary>
public static class ResultsLog
{
    public static string Append(string? existing, DrillSessionResult result)
    {
        var results = existing == null
            ? new List<DrillSessionResult>()
            : JsonSerializer.Deserialize<List<DrillSessionResult>>(existing, DrillCatalog.Json) ?? new List<DrillSessionResult>();
        results.Add(result);
        return JsonSerializer.Serialize(results, DrillCatalog.Json);
    }
}

/// <summary>
/// One finished session's score; the times are Unix milliseconds.
/// </summary>
public sealed record DrillSessionResult
{
    public string DrillId { get; init; } = "";

    public string Map { get; init; } = "";

    public string BotVariant { get; init; } = "";

    public int Wins { get; init; }

    public int Losses { get; init; }

    public long StartedAt { get; init; }

    public long EndedAt { get; init; }
}
