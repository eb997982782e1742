/*
 * Starts the pilot-type vehicle controller for a requesting device and returns the resulting
 * warnings. It first looks up the device's controlling record for the pilot type. If that record
 * is missing, it obtains or creates the applying record and then the controlling record, returning
 * either step's warnings on failure. It then checks whether the record's position sensor points at
 * an existing normal or precise sensor. When it does not and the request asks for reconfiguration,
 * it assigns the microcontroller's first available sensor and saves the record. The controller
 * service is then initialized with a factory-built specific controller and the configured flag.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoPiloto;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;
using Solribex.Maquina.Controladores.Modelo.AgregadoDispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosAplicando;
using Solribex.Mathematics.Model.Dimensions.Length;

using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosAplicando;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoPiloto;

/// <summary>
/// Shares the bus, the specific-controller factory and the controller service across the handler
/// and its two private helpers; all of them use the same closed vehicle generic arguments.
/// </summary>
internal sealed class IniciandoControladorVeiculoPiloto(
    Bus bus,
    ServicoControladorEspecificoFabrica<MetasSensorVeiculo,
        MetasAlarmeVeiculo, MetasIndicadorVeiculo,
        ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo,
        SensoresVeiculo, ComandoVeiculo> fabricaControladorEspecifico,
    ServicoControlador<MetasSensorVeiculo,
        MetasAlarmeVeiculo, MetasIndicadorVeiculo,
        ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo,
        SensoresVeiculo, ComandoVeiculo> servicoControlador) :
    CommandHandler<IniciarControlador<AvisosVeiculoPiloto>, AvisosVeiculoPiloto>
{
    /// <summary>
    /// Used both to look up or create the controlling record and, through that record's identity,
    /// to pick the specific controller from the factory.
    /// </summary>
    private const IdentidadeTipoControladorVeiculo IdentidadeTipoControlador =
        IdentidadeTipoControladorVeiculo.Piloto;

    /// <summary>
    /// Returns early with repository warnings when either record cannot be obtained or created, or
    /// with a sensor warning when reconfiguration finds no sensor. Otherwise it returns warnings
    /// built from the initialization event.
    /// </summary>
    public async Task<AvisosVeiculoPiloto> Handle(
        IniciarControlador<AvisosVeiculoPiloto> request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        var cstDispositivoControlado =
            await RepositorioDispositivoControlandoVeiculo.Obter(bus,
                request.Solicitante,
                request.IdentidadeDispositivo,
                IdentidadeTipoControlador, cancellationToken).NoSync();
        // Failing to read an existing record is not final: the output warnings are discarded and
        // the records are created below.
        if (!cstDispositivoControlado.
            TryGetValue(out var dispositivoControlando, out _))
        {
            // The applying record must exist before the controlling record is created, so its
            // failure stops the whole command.
            var cstDispositivoAplicado =
                await RepositorioDispositivoAplicandoVeiculo.
                    ObterOuInicializar(bus,
                        request.Solicitante,
                        request.IdentidadeDispositivo,
                        cancellationToken).NoSync();
            if (!cstDispositivoAplicado.
                 TryGetValue(out _,
                 out var avisosAplicacao))
            {
                return avisosAplicacao;
            }

            // Reassigns the same result variable, so the later code does not care whether the
            // record was found or newly created.
            cstDispositivoControlado =
                await RepositorioDispositivoControlandoVeiculo.
                    ObterOuInicializar(bus,
                        request.Solicitante,
                        request.IdentidadeDispositivo,
                        IdentidadeTipoControlador,
                        [new Metre(3d)],
                        cancellationToken).NoSync();
            // The out parameter fills the same dispositivoControlando declared in the first
            // lookup.
            if (!cstDispositivoControlado.TryGetValue(
                out dispositivoControlando, out var avisosControlado))
            {
                return avisosControlado;
            }
        }

        var configurado = await ChecarConfiguracao(
            request.Solicitante,
            dispositivoControlando,
            cancellationToken).NoSync();

        // Without Reconfigurar, an unconfigured device still proceeds to initialization with
        // configurado false; nothing is changed or saved.
        if (!configurado && request.Reconfigurar)
        {
            configurado = await Configurar(
                request.Solicitante,
                dispositivoControlando,
                cancellationToken).NoSync();
            // Configurar returns false only when neither sensor list yields an item; the record is
            // left untouched in that case.
            if (!configurado)
            {
                return AvisosVeiculoPiloto.SensorPosicaoNaoConfigurado;
            }

            // Persists the sensor identity that Configurar wrote into the record; it is skipped
            // when the record was already configured, so an unchanged record is not rewritten.
            await RepositorioDispositivoControlandoVeiculo.
                Alterar(bus, request.Solicitante,
                    dispositivoControlando, cancellationToken).NoSync();
        }

        var domainEvent = await servicoControlador.Inicializar(
            request.Solicitante,
            dispositivoControlando,
            request.SessaoDoDispositivo,
            fabricaControladorEspecifico.
                Criar(dispositivoControlando.Identidade.
                      IdentidadeTipoControlador),
            configurado,
            acionarToques: true, emitirSom: true,
            cancellationToken: cancellationToken).NoSync();
        return AdaptadorControlador.CriarAvisosControlador(domainEvent);
    }

    /// <summary>
    /// Treats the device as configured when its position sensor identity is set and resolves
    /// through either query. Which query succeeds does not matter, because both returned values are
    /// discarded.
    /// </summary>
    async Task<bool> ChecarConfiguracao(IdentidadeDispositivo solicitante,
        DispositivoControlando<ParametroTipoAplicacaoVeiculo>
        dispositivoControlando, CancellationToken cancellationToken)
    {
        // A missing identity returns false without any bus traffic.
        if (dispositivoControlando.
            ComponenteTeoricoSensorPosicao.
            IdentidadeComponente == null)
        {
            return false;
        }

        var sensorPosicao = await
            bus.Send(new ObterSensorPosicao(solicitante,
                   dispositivoControlando.ComponenteTeoricoSensorPosicao.
                   IdentidadeComponente, false, false),
                    cancellationToken).NoSync();
        // A failed normal-sensor lookup falls back to the precise-sensor query with the same
        // identity and flags.
        if (!sensorPosicao.TryGetValue(out _, out _))
        {
            var sensorPosicaoPreciso = await bus.
                Send(new ObterSensorPosicaoPreciso(solicitante,
                        dispositivoControlando.ComponenteTeoricoSensorPosicao.
                        IdentidadeComponente,
                    false, false),
                    cancellationToken).NoSync();
            if (!sensorPosicaoPreciso.TryGetValue(out _, out _))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Resolves the device's microcontroller from its electronics identity, then lists its position
    /// sensors, preferring normal ones over precise ones. The chosen identity is written into the
    /// record in memory; the caller is responsible for saving it.
    /// </summary>
    async Task<bool> Configurar(IdentidadeDispositivo solicitante,
        DispositivoControlando<ParametroTipoAplicacaoVeiculo>
        dispositivoControlando, CancellationToken cancellationToken)
    {
        var identidadeMicrocontrolador = await ServicoSessaoDeTrabalho.
            ObterMicrocontrolador(bus, solicitante,
                dispositivoControlando.IdentidadeEletronica,
                cancellationToken).NoSync();

        var cstSensoresPosicao = await bus.
            Send(new ObterTodosSensoresPosicao(solicitante,
                    identidadeMicrocontrolador), cancellationToken).NoSync();
        // A failed query and an empty array are handled the same way. For example, zero normal
        // sensors and two precise sensors select the first precise sensor.
        if (!cstSensoresPosicao.
            TryGetValue(out var sensoresPosicao, out _) ||
            sensoresPosicao.Length == 0)
        {
            var cstSensoresPosicaoPreciso = await bus.
                Send(new ObterTodosSensoresPosicaoPreciso(solicitante,
                        identidadeMicrocontrolador),
                    cancellationToken).NoSync();
            if (!cstSensoresPosicaoPreciso.
                TryGetValue(out var sensoresPosicaoPreciso, out _) ||
                sensoresPosicaoPreciso.Length == 0)
            {
                return false;
            }

            // Takes index 0 with no further selection, so with several sensors the result depends
            // on the order the bus returns them in.
            dispositivoControlando.ComponenteTeoricoSensorPosicao.
                IdentidadeComponente = sensoresPosicaoPreciso[0].Identidade;
        }
        else
        {
            dispositivoControlando.ComponenteTeoricoSensorPosicao.
                IdentidadeComponente = sensoresPosicao[0].Identidade;
        }

        // Reached only after one of the two branches has assigned an identity.
        return true;
    }
}
