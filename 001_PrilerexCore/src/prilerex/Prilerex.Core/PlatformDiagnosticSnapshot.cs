/*
 * Diagnostic results pairing a name and detail text with an Ok, Warning or Error status.
 */
namespace Prilerex.Core;

public enum PlatformDiagnosticStatus
{
    Ok,
    Warning,
    Error
}

public enum PlatformDiagnosticRepairKind
{
    None
}

/// <summary>
/// RepairKind defaults to None, the enum's only member.
/// </summary>
public sealed record PlatformDiagnostic(
    string Name,
    PlatformDiagnosticStatus Status,
    string Detail,
    PlatformDiagnosticRepairKind RepairKind = PlatformDiagnosticRepairKind.None);
