using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;

/// <summary>
/// The command of a vehicle controller: the AB line, the guide lines and the border it steers by.
/// </summary>
public sealed class ComandoVeiculo
{
    public ComandoVeiculo() { }

    public ComandoVeiculo(GeoPolyLine2D? linhaAb, IEnumerable<GeoPolyLine2D>? linhasGuia, GeoPolygon2D? bordadura)
    {
        LinhaAb = linhaAb;
        LinhasGuia = linhasGuia;
        Bordadura = bordadura;
    }

    public GeoPolyLine2D? LinhaAb { get; set; }
    public IEnumerable<GeoPolyLine2D>? LinhasGuia { get; set; }
    public GeoPolygon2D? Bordadura { get; set; }
}
