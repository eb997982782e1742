/*
 * Starts and changes generic controllers held in RepositorioControlador. Inicializar builds a
 * controller around a fresh TComando and stores it, replacing any controller with the same
 * identity. AlterarComando later swaps the command inside the stored controller and stores it
 * again. Neither method signals its outcome by throwing; each answers with a DomainEvent, and
 * AlterarComando finds nothing unless Inicializar has already run for that identity.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Controladores.Modelo.AgregadoControladores;

/// <summary>
/// TComando needs a parameterless constructor because every started controller begins with new
/// TComando(). For ComandoVeiculo, that is a command with no AB line, no guide lines and no border.
/// </summary>
public sealed class ServicoControlador<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando>(RepositorioControlador<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando> repositorio)
    where TComando : new()
{
    public RepositorioControlador<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando> Repositorio { get; } = repositorio;

    /// <summary>
    /// Stores a new controller with an empty command for the record's identity, replacing any earlier one.
    /// The timing and behaviour values are taken as the starters pass them; nothing reads them yet.
    /// </summary>
    public async Task<DomainEvent> Inicializar(IdentidadeDispositivo solicitante, DispositivoControlando<TParametro> dispositivoControlando,
        Guid sessaoDoDispositivo, ControladorEspecifico<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando> especifico,
        bool configurado, bool acionarToques, bool emitirSom, Minute? tempoLimiteSessao = null, Second? periodoAtualizacao = null,
        bool? usarCorrecao = null, Metre? distanciaAviso = null, Millisecond? atrasoResposta = null, bool registrarTrajeto = false,
        bool modoSimulacao = false, float escala = 1f, CancellationToken cancellationToken = default)
    {
        // The command sits in a mutable ComandoControlador holder, so it can be replaced later
        // without building a new Controlador record.
        var controlador = new Controlador<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando>(dispositivoControlando,
            new ComandoControlador<TComando>(new TComando()), especifico, configurado);
        await Repositorio.Guardar(controlador, cancellationToken).NoSync();
        return new ControladorInicializado();
    }

    /// <summary>
    /// Returns ControladorAusente when no controller was started for the identity. Otherwise the
    /// whole command is replaced, not merged, so any part left null in the new command is gone
    /// afterwards.
    /// </summary>
    public async Task<DomainEvent> AlterarComando(IdentidadeDispositivoControlando identidade, TComando comando, CancellationToken cancellationToken)
    {
        var controlador = await Repositorio.Restaurar(identidade, cancellationToken).NoSync();
        if (controlador is null)
            return AlteracaoRealizada.ControladorAusente;
        controlador.Comando.Comando = comando;
        await Repositorio.Guardar(controlador, cancellationToken).NoSync();
        return AlteracaoRealizada.Corretamente;
    }
}
