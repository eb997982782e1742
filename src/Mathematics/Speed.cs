/*
 * Wraps a speed, in kilometres per hour by name, as one double.
 */
namespace Solribex.Mathematics.Model.Dimensions.Speed;

public readonly record struct KilometrePerHour(double Value);
