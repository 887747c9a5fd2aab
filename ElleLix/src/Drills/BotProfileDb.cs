using System.Globalization;
using System.Text;

namespace ElleLix.Drills;

/// <summary>
/// The server's botprofile.db holding the calibrated opponents.
/// </summary>
public static class BotProfileDb
{
    // The matched opponent rotates through these on each start.
    public static IReadOnlyList<string> MatchedRotation { get; } = new[] { "FLMatched", "FLTwitchy", "FLSteady" };

    // The same profile gives the same text byte for byte, so the plug-in rewrites the file only when it changes.
    public static string Build(BotProfile profile)
    {
        var variants = profile.Variants;
        var text = new StringBuilder()
            .Append("Default\n\tDifficulty = EASY+NORMAL+HARD+EXPERT\nEnd\n\n")
            // A bot is defined as "<templates> <name>", so the bots share one empty template.
            .Append("Template Calibrated\nEnd\n");
        foreach (var (name, variant) in new[]
        {
            ("FLMatched", variants.Matched), ("FLTwitchy", variants.Twitchy), ("FLSteady", variants.Steady),
            ("FLEasier", variants.Easier), ("FLHarder", variants.Harder),
        })
        {
            text.Append(CultureInfo.InvariantCulture,
                $"\nCalibrated {name}\n\tSkill = {variant.Skill}\n\tReactionTime = {variant.ReactionTime}\n\tAggression = {variant.Aggression}\nEnd\n");
        }
        return text.ToString();
    }
}
