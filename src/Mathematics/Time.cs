/*
 * Wraps durations in minutes, seconds and milliseconds, one double each.
 */
namespace Solribex.Mathematics.Model.Dimensions.Time;

public readonly record struct Minute(double Value);

public readonly record struct Second(double Value);

public readonly record struct Millisecond(double Value);
