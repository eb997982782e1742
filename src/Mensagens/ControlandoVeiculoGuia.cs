/*
 * Defines the guide controller's command state, the warnings of its starter and its state-machine
 * command. Warnings from the controller and the registry records are turned into AvisosVeiculoGuia
 * values that carry the same name.
 */
using Ardalis.SmartEnum;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;

/// <summary>
/// All three parts may be null; readers must check them, as the example does with LinhaAb?.
/// </summary>
public sealed record ComandoVeiculoGuia(GeoPolyLine2D? LinhaAb, IEnumerable<GeoPolyLine2D>? LinhasGuia, GeoPolygon2D? Bordadura);

/// <summary>
/// The starter's warnings; the warnings of the controller and of the registry records pass through under their own names.
/// </summary>
public sealed class AvisosVeiculoGuia : SmartEnum<AvisosVeiculoGuia, string>
{
    public static readonly AvisosVeiculoGuia ConfiguracaoNaoRealizada = new(nameof(ConfiguracaoNaoRealizada));
    public static readonly AvisosVeiculoGuia DispositivoNaoAlterado = new(nameof(DispositivoNaoAlterado));

    private AvisosVeiculoGuia(string nome) : base(nome, nome) { }

    /// <summary>
    /// Each conversion builds a new instance from the source's Name. For example,
    /// AvisosControlador.Inicializado becomes an AvisosVeiculoGuia named Inicializado that is not
    /// among this type's declared fields, so lookups by name or value will not find it.
    /// </summary>
    public static implicit operator AvisosVeiculoGuia(AvisosControlador aviso) => new(aviso.Name);

    public static implicit operator AvisosVeiculoGuia(AvisosDispositivoControlando aviso) => new(aviso.Name);

    public static implicit operator AvisosVeiculoGuia(AvisosDispositivoAplicando aviso) => new(aviso.Name);
}

/// <summary>
/// Underlying values are 0, 1 and 2, in this order.
/// </summary>
public enum ComandoMaquinaDeEstados
{
    Iniciar,
    Pausar,
    Parar
}

/// <summary>
/// Carries one state-machine step for the guide controller named by the key.
/// </summary>
public sealed record ComandoVeiculoGuiaComandoMaquinaDeEstados(IdentidadeDispositivoControlando IdentidadeDispositivoControlando,
    ComandoMaquinaDeEstados ComandoMaquinaDeEstados) : Command<AvisosControlador>;
