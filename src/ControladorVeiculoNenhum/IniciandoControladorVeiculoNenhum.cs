/*
 * Starts a vehicle controller of type Nenhum for a device. It first loads the controlling-device
 * record. When that record is missing, it makes sure the applying-device record exists and then
 * creates the controlling one. Next it checks whether a position sensor is set up, and on request
 * picks one from the device's microcontroller and saves the choice. Last, it builds the
 * type-specific controller through the factory and starts it through the controller service.
 * Failures along the way come back as warnings rather than exceptions.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Controladores.Modelo.AgregadoDispositivosAplicando;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoNenhum;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using IdentidadeDispositivo = Solribex.Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoNenhum;

/// <summary>
/// Handles a start request for the vehicle controller of type Nenhum, returning
/// either an early warning from loading the setup or the warnings from starting the controller.
/// </summary>
internal sealed class IniciandoControladorVeiculoNenhum(Bus bus, ServicoControladorEspecificoFabrica<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo,ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> fabricaControladorEspecifico, ServicoControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> servicoControlador)
                : CommandHandler<IniciarControlador<AvisosVeiculoNenhum>,AvisosVeiculoNenhum>
{
    /// <summary>
    /// Type used both to look up and to create the controlling-device record, so both calls refer
    /// to the same record.
    /// </summary>
    private const IdentidadeTipoControladorVeiculo IdentidadeTipoControlador = IdentidadeTipoControladorVeiculo.Nenhum;

    /// <summary>
    /// Failed lookups return their warnings straight away, converted to the handler's warning type.
    /// A missing sensor setup does not stop the start unless reconfiguration was requested and then
    /// failed.
    /// </summary>
    public async Task<AvisosVeiculoNenhum> Handle(IniciarControlador<AvisosVeiculoNenhum> request, EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // When this lookup fails, its warnings are dropped and the record is created below
        // instead.
        var cstDispositivoControlando = await RepositorioDispositivoControlandoVeiculo.Obter(bus, request.Solicitante, request.IdentidadeDispositivo, IdentidadeTipoControlador, cancellationToken).NoSync();
        Result<DispositivoControlando<ParametroTipoAplicacaoVeiculo>, AvisosDispositivoControlando> cstNovoDispositivoControlando;
        if (!cstDispositivoControlando.TryGetValue(out DispositivoControlando<ParametroTipoAplicacaoVeiculo>? dispositivoControlando, out AvisosDispositivoControlando? avisosDispositivoControlando))
        {
            // The applying-device record is obtained or created before the controlling one, and a
            // failure here ends the request before anything is created for the controlling device.
            var cstDispositivoAplicando = await RepositorioDispositivoAplicandoVeiculo.ObterOuInicializar(bus, request.Solicitante, request.IdentidadeDispositivo, cancellationToken).NoSync();
            if (!cstDispositivoAplicando.TryGetValue(out DispositivoAplicando<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo>? dispositivoAplicando, out AvisosDispositivoAplicando? cstAvisosDispositivoAplicando))
                return cstAvisosDispositivoAplicando;
            // The same out variables are reused, so after this block dispositivoControlando holds
            // either the loaded record or the newly created one.
            cstNovoDispositivoControlando = await RepositorioDispositivoControlandoVeiculo.ObterOuInicializar(bus, request.Solicitante, request.IdentidadeDispositivo, IdentidadeTipoControlador, new Metre[]{new Metre(3d)}, cancellationToken).NoSync();
            if (!cstNovoDispositivoControlando.TryGetValue(out dispositivoControlando,out avisosDispositivoControlando))
                return avisosDispositivoControlando;
        }

        // Reports false when no sensor identity is stored or the stored identity no longer
        // resolves to a sensor.
        var configurado = await ChecarConfiguracao(request.Solicitante, dispositivoControlando,  cancellationToken).NoSync();
        // When Reconfigurar is false, an unconfigured device is still started, with configurado
        // passed as false.
        if (!configurado && request.Reconfigurar)
        {
            configurado = await Configurar(request.Solicitante,dispositivoControlando, cancellationToken).NoSync();
            if (!configurado)
                return AvisosVeiculoNenhum.ControladorNaoConfigurado;
            // The assignment from Configurar changes dispositivoControlando in memory only, so it is saved here,
            // before the controller starts, to keep the stored setup in step with what the
            // controller is given.
            await RepositorioDispositivoControlandoVeiculo.Alterar(bus, request.Solicitante,dispositivoControlando,  cancellationToken).NoSync();
        }

        // The controller kind comes from the identity stored on the record, not from the
        // IdentidadeTipoControlador constant.
        var controlador = fabricaControladorEspecifico.Criar(dispositivoControlando.Identidade.IdentidadeTipoControlador);

        // configurado is forwarded so the service knows whether the sensor setup was confirmed.
        var iniciado = await servicoControlador.Inicializar(request.Solicitante, dispositivoControlando, request.SessaoDoDispositivo, controlador, configurado, true, true, null, null, null, null, null, false, false, 1f, cancellationToken).NoSync();

        return AdaptadorControlador.CriarAvisosControlador(iniciado);
    }

    /// <summary>
    /// The stored identity may name either a plain or a precise position sensor, so both queries
    /// are tried in turn. Only whether a lookup succeeds matters, and the returned sensor and
    /// warnings are discarded.
    /// </summary>
    private async Task<bool> ChecarConfiguracao(IdentidadeDispositivo solicitante, DispositivoControlando<ParametroTipoAplicacaoVeiculo> dispositivoControlando, CancellationToken cancellationToken)
    {
        // A null identity means no sensor was ever assigned, so no query is sent.
        if (dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente == null)
            return false;

        // The two false flags are passed unchanged to both queries in this method.
        var sensorPosicao = await bus.Send(new ObterSensorPosicao(solicitante,dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente, false, false), cancellationToken).NoSync();
        if (!sensorPosicao.TryGetValue(out SensorPosicao? _, out AvisosSensorPosicao? _))
        {
            var sensorPosicaoPreciso = await bus.Send(new ObterSensorPosicaoPreciso(solicitante, dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente, false, false), cancellationToken).NoSync();
            if (!sensorPosicaoPreciso.TryGetValue(out SensorPosicaoPreciso? _, out AvisosSensorPosicaoPreciso? _))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Assigns a sensor to the record in memory only and reports whether one was found. The caller
    /// must save the record afterwards.
    /// </summary>
    private async Task<bool> Configurar(IdentidadeDispositivo solicitante, DispositivoControlando<ParametroTipoAplicacaoVeiculo> dispositivoControlando, CancellationToken cancellationToken)
    {
        // The microcontroller is found from the device's IdentidadeEletronica, and only sensors
        // attached to it are candidates.
        var identidadeMicrocontrolador = await ServicoSessaoDeTrabalho.ObterMicrocontrolador(bus, solicitante, dispositivoControlando.IdentidadeEletronica, cancellationToken).NoSync();

        var cstSensoresPosicao = await bus.Send(new ObterTodosSensoresPosicao(solicitante,identidadeMicrocontrolador), cancellationToken).NoSync();
        // An empty list is handled like a failed query, so the method falls through to precise
        // sensors. This means plain position sensors take priority whenever at least one exists.
        if (!cstSensoresPosicao.TryGetValue(out SensorPosicao[]? sensoresPosicao, out AvisosSensorPosicao? _) || sensoresPosicao.Length == 0)
        {
            var cstSensoresPosicaoPreciso = await bus.Send(new ObterTodosSensoresPosicaoPreciso(solicitante,identidadeMicrocontrolador), cancellationToken).NoSync();
            // With neither kind available, false is returned and the record is left unchanged.
            if (!cstSensoresPosicaoPreciso.TryGetValue(out SensorPosicaoPreciso[]? sensoresPosicaoPreciso, out AvisosSensorPosicaoPreciso? _) || sensoresPosicaoPreciso.Length == 0)
                return false;
            // Only the first sensor in the returned order is used. For example, with precise
            // sensors [P1, P2] and no plain ones, P1's identity is stored.
            dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente = sensoresPosicaoPreciso[0].Identidade;
        }
        else
        {
            // Same rule as above: the first plain sensor wins when more than one is attached.
            dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente = sensoresPosicao[0].Identidade;
        }

        return true;
    }
}
