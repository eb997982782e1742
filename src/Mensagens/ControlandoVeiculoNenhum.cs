/*
 * Defines the command state and starter warnings for the vehicle controller type Nenhum. It
 * mirrors the guide set, but has one warning of its own and no state-machine command.
 */
using Ardalis.SmartEnum;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoNenhum;

/// <summary>
/// Has the same three nullable parts as ComandoVeiculoGuia.
/// </summary>
public sealed record ComandoVeiculoNenhum(GeoPolyLine2D? LinhaAb, IEnumerable<GeoPolyLine2D>? LinhasGuia, GeoPolygon2D? Bordadura);

/// <summary>
/// The starter's warnings; the warnings of the controller and of the registry records pass through under their own names.
/// </summary>
public sealed class AvisosVeiculoNenhum : SmartEnum<AvisosVeiculoNenhum, string>
{
    public static readonly AvisosVeiculoNenhum ControladorNaoConfigurado = new(nameof(ControladorNaoConfigurado));

    private AvisosVeiculoNenhum(string nome) : base(nome, nome) { }

    /// <summary>
    /// As in the guide set, each conversion makes a new instance that carries the source's name.
    /// That instance is not a declared field, so lookups by name or value do not return it.
    /// </summary>
    public static implicit operator AvisosVeiculoNenhum(AvisosControlador aviso) => new(aviso.Name);

    public static implicit operator AvisosVeiculoNenhum(AvisosDispositivoControlando aviso) => new(aviso.Name);

    public static implicit operator AvisosVeiculoNenhum(AvisosDispositivoAplicando aviso) => new(aviso.Name);
}
