/*
 * Holds one reading medal's progress toward its target and derives unlocked state and a clamped
 * completion fraction.
 */
namespace Prilerex.Core;

/// <summary>Visible reading medal progress.</summary>
public sealed record ReadingMedal(string Name, string Rule, long Value, long Target, string Icon)
{
    public bool IsUnlocked => Value >= Target;
    public double Fraction => Math.Clamp((double)Value / Target, 0.0, 1.0);
}
