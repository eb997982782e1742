/*
 * Declares the generic controller messages: starting a controller, replacing its command and
 * reading it back. It also declares AvisosControlador, the warning set these replies share. The
 * command type is a type argument, so one message shape serves every controller.
 */
using Ardalis.SmartEnum;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;

namespace Solribex.Maquina.Controladores.Mensagens.Controladores;

/// <summary>
/// Starts the controller whose warnings are <typeparamref name="TAvisos"/> for the device.
/// </summary>
public sealed record IniciarControlador<TAvisos>(IdentidadeDispositivo Solicitante, IdentidadeDispositivo IdentidadeDispositivo,
    Guid SessaoDoDispositivo, bool Reconfigurar) : Command<TAvisos>;

/// <summary>
/// Replaces the whole command with the one given, and replies only with a warning.
/// </summary>
public sealed record AlterarComandoControlador<TComando>(IdentidadeDispositivo IdentidadeDispositivo, TComando Comando) : Command<AvisosControlador>;

/// <summary>
/// A query, so no EventPublisher is involved; the example reads ComandoVeiculoGuia through it.
/// </summary>
public sealed record ObterComandoControlador<TComando>(IdentidadeDispositivo IdentidadeDispositivo) : Query<Result<TComando, AvisosControlador>>;

/// <summary>
/// AdaptadorControlador maps events onto Inicializado, AlteracaoRealizada,
/// DispositivoControladorNaoEncontrado and LinhaAbAusente.
/// </summary>
public sealed class AvisosControlador : SmartEnum<AvisosControlador, string>
{
    public static readonly AvisosControlador Inicializado = new(nameof(Inicializado));
    public static readonly AvisosControlador AlteracaoRealizada = new(nameof(AlteracaoRealizada));
    public static readonly AvisosControlador DispositivoControladorNaoEncontrado = new(nameof(DispositivoControladorNaoEncontrado));
    public static readonly AvisosControlador DispositivoNaoRegistradoComandoDescartado = new(nameof(DispositivoNaoRegistradoComandoDescartado));
    public static readonly AvisosControlador IdentidadeControladorDesconhecida = new(nameof(IdentidadeControladorDesconhecida));
    /// <summary>
    /// A separate value from DispositivoControladorNaoEncontrado, which is the one the adapter
    /// returns for ControladorAusente.
    /// </summary>
    public static readonly AvisosControlador Controlador_Ausente = new(nameof(Controlador_Ausente));
    public static readonly AvisosControlador LinhaAbAusente = new(nameof(LinhaAbAusente));

    private AvisosControlador(string nome) : base(nome, nome) { }
}
