/*
 * Tests the drill-file parser, the map lookup, the botprofile text and the results log against
 * example.json, which is read from the test output folder. Variant makes copies of that example
 * with one edit each, to produce rejected files. The plug-in tests import Example and Variant
 * statically.
 */
using System.Text.Json.Nodes;
using ElleLix.Drills;

namespace Tests;

public class DrillsTests
{
    /// <summary>
    /// Read once, when the class is first used; if the file is missing, type initialization fails
    /// for every test that touches it.
    /// </summary>
    internal static readonly string Example = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "example.json"));

    // The example drill file with one change made to it.
    internal static string Variant(Action<JsonNode> change)
    {
        var file = JsonNode.Parse(Example)!;
        // The edit works on the parsed tree, so the change is made by JSON path rather than by
        // text replacement.
        change(file);
        return file.ToJsonString();
    }

    [Fact]
    public void ParsesTheExampleAndFindsAMapsDrillsIgnoringCase()
    {
        var file = DrillCatalog.Parse(Example);

        // The upper-case name still finds de_dust2's two drills, which shows the lookup ignores
        // case.
        var drills = DrillCatalog.DrillsForMap(file, "DE_DUST2");
        Assert.Equal(new[] { "dust2-long-a", "dust2-mid-doors" }, drills.Select(drill => drill.Id));
        // The second drill records no weapon, so its Weapon is null rather than an empty string.
        Assert.Equal(("weapon_awp", (string?)null), (drills[0].Attacker.Weapon, drills[1].Attacker.Weapon));
        Assert.Equal(new[] { 1187.0, 620.5, 1.9 }, drills[0].Victim.Position);
        Assert.Equal(35, drills[0].Stats.HeadshotRatePercent);
        Assert.Equal(0.2, file.BotProfile!.Variants.Twitchy.ReactionTime);
        // A map that is not in the file yields an empty list, not an exception.
        Assert.Empty(DrillCatalog.DrillsForMap(file, "de_nuke"));
    }

    [Fact]
    public void RejectsWhatThePluginCannotUse()
    {
        // The three inputs hit three separate checks: text that is not JSON, a position with two
        // numbers, and a profile missing its steady variant.
        var rejected = new[]
        {
            "not json",
            Variant(file => file["maps"]![0]!["drills"]![0]!["victim"]!["position"] = new JsonArray(1.0, 2.0)),
            Variant(file => file["botProfile"]!["variants"]!.AsObject().Remove("steady")),
        };

        foreach (var text in rejected)
        {
            Assert.Throws<DrillCatalogException>(() => DrillCatalog.Parse(text));
        }
    }

    [Fact]
    public void BuildsTheFiveNamedBotsTheSameEachTime()
    {
        var profile = DrillCatalog.Parse(Example).BotProfile!;

        var text = BotProfileDb.Build(profile);

        Assert.StartsWith("Default\n", text);
        Assert.Contains("\nCalibrated FLMatched\n\tSkill = 62\n\tReactionTime = 0.28\n\tAggression = 55\nEnd\n", text);
        Assert.Contains("\nCalibrated FLTwitchy\n\tSkill = 58\n\tReactionTime = 0.2\n\tAggression = 80\nEnd\n", text);
        Assert.Contains("\nCalibrated FLSteady\n\tSkill = 66\n\tReactionTime = 0.34\n\tAggression = 35\nEnd\n", text);
        Assert.Contains("\nCalibrated FLEasier\n\tSkill = 45\n\tReactionTime = 0.4\n\tAggression = 40\nEnd\n", text);
        Assert.Contains("\nCalibrated FLHarder\n\tSkill = 80\n\tReactionTime = 0.22\n\tAggression = 70\nEnd\n", text);
        // Building from the same profile again must give identical text, which is what lets the
        // plug-in skip rewriting an unchanged file.
        Assert.Equal(text, BotProfileDb.Build(profile));
    }

    [Fact]
    public void AppendsOntoNothingAndOntoAnExistingLog()
    {
        var first = ResultsLog.Append(null, new DrillSessionResult { DrillId = "dust2-long-a", Map = "de_dust2", BotVariant = "stock", Wins = 2, Losses = 1, StartedAt = 1, EndedAt = 2 });

        // The second append parses the first result and adds to the end of it. The camelCase names
        // drillId and wins come from the shared web options.
        var log = JsonNode.Parse(ResultsLog.Append(first, new DrillSessionResult { DrillId = "mirage-window" }))!.AsArray();

        Assert.Equal(new[] { "dust2-long-a", "mirage-window" }, log.Select(result => (string)result!["drillId"]!));
        Assert.Equal((2, 1, 2L), ((int)log[0]!["wins"]!, (int)log[0]!["losses"]!, (long)log[0]!["endedAt"]!));
    }
}
