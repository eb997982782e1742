/*
 * ComandoVeiculoPiloto carries the same three optional parts as ComandoVeiculo: an AB line, guide
 * lines and a border. AvisosVeiculoPiloto holds the starter's own warning. It also accepts, by
 * implicit conversion, warnings of three other kinds, each keeping its name.
 */
using Ardalis.SmartEnum;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoPiloto;

public sealed record ComandoVeiculoPiloto(GeoPolyLine2D? LinhaAb, IEnumerable<GeoPolyLine2D>? LinhasGuia, GeoPolygon2D? Bordadura);

/// <summary>
/// The starter's warnings; the warnings of the controller and of the registry records pass through under their own names.
/// </summary>
public sealed class AvisosVeiculoPiloto : SmartEnum<AvisosVeiculoPiloto, string>
{
    public static readonly AvisosVeiculoPiloto SensorPosicaoNaoConfigurado = new(nameof(SensorPosicaoNaoConfigurado));

    private AvisosVeiculoPiloto(string nome) : base(nome, nome) { }

    /// <summary>
    /// Each conversion builds a new instance rather than returning one of the static fields. The
    /// source's Name becomes both name and value, so a controller warning named SemDados would
    /// arrive as an AvisosVeiculoPiloto named SemDados.
    /// </summary>
    public static implicit operator AvisosVeiculoPiloto(AvisosControlador aviso) => new(aviso.Name);

    public static implicit operator AvisosVeiculoPiloto(AvisosDispositivoControlando aviso) => new(aviso.Name);

    public static implicit operator AvisosVeiculoPiloto(AvisosDispositivoAplicando aviso) => new(aviso.Name);
}
