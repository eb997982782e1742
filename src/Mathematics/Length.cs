/*
 * Wraps a length, in metres by name, as one double.
 */
namespace Solribex.Mathematics.Model.Dimensions.Length;

public readonly record struct Metre(double Value);
