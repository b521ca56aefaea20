namespace Prilerex.Core;

/// <summary>A voice that a TTS model package offers.</summary>
public sealed record TtsVoiceInfo(string Id, string DisplayName, string Culture);

/// <summary>A TTS model package and the engine that speaks with it.</summary>
public sealed record TtsModelPackage(string Id, string EngineId, string DisplayName);
