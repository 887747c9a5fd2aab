// Stand-in for CounterStrikeSharp's command registration attribute; the host of GameServer.cs reads it.
namespace CounterStrikeSharp.API.Core.Attributes.Registration;

/// <summary>
/// Marks a plug-in method as the console command of that name.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class ConsoleCommandAttribute : Attribute
{
    public ConsoleCommandAttribute(string command, string description)
    {
        Command = command;
    }

    public string Command { get; }
}
