/*
 * Four on/off switches, each true by default, which System.Text.Json binds to lowercase JSON keys.
 */
using System.Text.Json.Serialization;

namespace BotRandomizer;

public sealed class BotRandomizerOptions
{
    /// <summary>
    /// A key absent from the JSON keeps its default of true.
    /// </summary>
    [JsonPropertyName("skins")]
    public bool Skins { get; set; } = true;

    [JsonPropertyName("profiles")]
    public bool Profiles { get; set; } = true;

    [JsonPropertyName("agents")]
    public bool Agents { get; set; } = true;

    [JsonPropertyName("music")]
    public bool Music { get; set; } = true;
}
