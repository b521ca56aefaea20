namespace Prilerex.Core;

public sealed record PlatformDiagnostic(
    string Name,
    PlatformDiagnosticStatus Status,
    string Detail,
    PlatformDiagnosticRepairKind RepairKind = PlatformDiagnosticRepairKind.None);
