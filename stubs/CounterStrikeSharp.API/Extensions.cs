// Stand-in: the knife customizer imports this CounterStrikeSharp namespace but calls nothing in it;
// this one empty type lets that using resolve.
namespace CounterStrikeSharp.API.Modules.Extensions;

/// <summary>
/// Holds no extension; it makes the namespace exist.
/// </summary>
public static class ExtensionsNamespace
{
}
