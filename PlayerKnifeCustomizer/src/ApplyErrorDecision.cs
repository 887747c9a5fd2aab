using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using CounterStrikeSharp.API;
using CounterStrikeSharp.API.Core;
using CounterStrikeSharp.API.Modules.Commands;
using CounterStrikeSharp.API.Modules.Extensions;
using CounterStrikeSharp.API.Modules.Utils;

namespace PlayerKnifeCustomizer;

/// <summary>
/// Result of the per-player apply-error log throttle: whether the error is logged
/// and how many errors were suppressed.
/// </summary>
public readonly record struct ApplyErrorDecision(bool ShouldLog, int Suppressed);
