/*
 * Wraps a plane angle, in arc degrees by name, as one double.
 */
namespace Solribex.Mathematics.Model.Dimensions.PlaneAngle;

public readonly record struct ArcDegree(double Value);
