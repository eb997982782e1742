using Solribex.Mathematics.Model.Dimensions.Length;

namespace Solribex.Mathematics.Model.Geographic;

/// <summary>
/// A point in metres on the field plane, Y pointing north.
/// </summary>
public readonly record struct Position2D(double X, double Y);

public readonly record struct PositionUtm2D(Metre X, Metre Y);

public sealed record GeoPolyLine2D(string Nome, IReadOnlyList<Position2D> Pontos);

public sealed record GeoPolygon2D(IReadOnlyList<Position2D> Pontos);
