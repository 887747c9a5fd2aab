/*
 * Checks that BotRandomizerOptions reads absent keys as true and writes all four keys with
 * lowercase names in a fixed order.
 */
using System.Text.Json;
using BotRandomizer;

namespace Tests;

public class BotRandomizerOptionsTests
{
    [Fact]
    public void AbsentKeysStayOnAndKeysAreFixedLowercaseNames()
    {
        var options = JsonSerializer.Deserialize<BotRandomizerOptions>("""{ "skins": false, "music": true }""")!;

        Assert.Equal((false, true, true, true), (options.Skins, options.Profiles, options.Agents, options.Music));
        Assert.Equal("""{"skins":false,"profiles":true,"agents":true,"music":true}""", JsonSerializer.Serialize(options));
    }
}
