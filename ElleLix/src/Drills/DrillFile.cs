namespace ElleLix.Drills;

/// <summary>
/// The drill file as the practice site hands it out: every map's drills and, when calibrated, the bot profile.
/// </summary>
public sealed record DrillFile(IReadOnlyList<DrillMap> Maps, BotProfile? BotProfile);

/// <summary>
/// One map's drills.
/// </summary>
public sealed record DrillMap(string Map, IReadOnlyList<DrillEntry> Drills);

/// <summary>
/// One recorded death to fight again: where the victim and the attacker stood.
/// </summary>
public sealed record DrillEntry(string Id, string Title, DrillStats Stats, DrillActor Victim, DrillActor Attacker);

/// <summary>
/// How often the player died this way.
/// </summary>
public sealed record DrillStats(int HeadshotRatePercent, int RecentDeaths, int MatchCount);

/// <summary>
/// A position (x, y, z), angles (pitch, yaw) and the weapon held, null when none was recorded.
/// </summary>
public sealed record DrillActor(double[] Position, double[] Angles, string? Weapon);

/// <summary>
/// The calibrated opponents written into the server's botprofile.db.
/// </summary>
public sealed record BotProfile(string CalibrationLabel, BotVariants Variants);

/// <summary>
/// The five calibrated opponents.
/// </summary>
public sealed record BotVariants(BotVariant Matched, BotVariant Twitchy, BotVariant Steady, BotVariant Easier, BotVariant Harder);

/// <summary>
/// One opponent's botprofile.db values.
/// </summary>
public sealed record BotVariant(double Skill, double ReactionTime, double Aggression);
