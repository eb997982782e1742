/*
 * Vehicle state kept beside ComandoVeiculo in every controller that the vehicle factory creates.
 * The factory's commands read and write this state inside Alterar, working on the stored instance,
 * so it lasts as long as that controller stays in the repository.
 */
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Modelo.Veiculo;

/// <summary>
/// The guidance state of a vehicle controller, beside its command.
/// </summary>
public sealed class ControladorEspecificoVeiculo(IdentidadeTipoControlador identidadeTipoControlador)
    : ControladorEspecifico<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo,
        IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo>(identidadeTipoControlador)
{
    /// <summary>
    /// Grows only through ComandoCriarBandeiraAlterado, in creation order. The last entry is what
    /// ComandoMostrarUltimaBandeiraAlterado sends.
    /// </summary>
    public List<Position2D> Bandeiras { get; } = [];

    /// <summary>
    /// The AB lines created so far, by name.
    /// </summary>
    public Dictionary<string, GeoPolyLine2D> LinhasGuardadas { get; } = [];

    /// <summary>
    /// Null until a border is started, then holds the offset given with the latest start.
    /// </summary>
    public Metre? DeslocamentoBordadura { get; set; }

    public bool DireitaBuffer { get; set; }

    /// <summary>
    /// Replaced whole by each state machine command; no event accompanies the change.
    /// </summary>
    public ComandoMaquinaDeEstados? ComandoMaquinaDeEstados { get; set; }
}
