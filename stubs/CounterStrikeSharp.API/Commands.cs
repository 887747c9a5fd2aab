// Stand-in for CounterStrikeSharp's command arguments, built by the host of GameServer.cs.
namespace CounterStrikeSharp.API.Modules.Commands;

/// <summary>
/// A command's words; the first is the command's own name.
/// </summary>
public sealed class CommandInfo(string[] words)
{
    public int ArgCount => words.Length;

    public string GetArg(int index) => words[index];
}
