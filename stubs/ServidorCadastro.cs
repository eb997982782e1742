// Stand-in for the registration server: it keeps in memory the devices registered here, their applying and
// controlling records, and answers the registry requests the vehicle use cases send over the bus.
using System.Collections.Concurrent;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;
using DispositivoAplicandoVeiculo = Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando.Dados.DispositivoAplicando<
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores.MetasSensorVeiculo,
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes.MetasAlarmeVeiculo,
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores.MetasIndicadorVeiculo,
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao.ParametroTipoAplicacaoVeiculo>;
using DispositivoControlandoVeiculo = Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando.DispositivoControlando<
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao.ParametroTipoAplicacaoVeiculo>;

namespace Solribex.Stubs;

public sealed class ServidorCadastro :
    QueryHandler<ObterDispositivoControlando<ParametroTipoAplicacaoVeiculo>, Result<DispositivoControlandoVeiculo, AvisosDispositivoControlando>>,
    CommandHandler<ObterOuInicializarDispositivoControlando<ParametroTipoAplicacaoVeiculo>, Result<DispositivoControlandoVeiculo, AvisosDispositivoControlando>>,
    CommandHandler<AlterarDispositivoControlando<ParametroTipoAplicacaoVeiculo>, bool>,
    CommandHandler<ObterOuInicializarDispositivoAplicando<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo>, Result<DispositivoAplicandoVeiculo, AvisosDispositivoAplicando>>,
    QueryHandler<ObterMicrocontrolador, IdentidadeMicrocontrolador>
{
    private readonly ConcurrentDictionary<IdentidadeDispositivo, IdentidadeEletronica> eletronicas = new();
    private readonly ConcurrentDictionary<IdentidadeEletronica, IdentidadeMicrocontrolador> microcontroladores = new();
    private readonly ConcurrentDictionary<IdentidadeDispositivo, DispositivoAplicandoVeiculo> aplicando = new();
    private readonly ConcurrentDictionary<IdentidadeDispositivoControlando, DispositivoControlandoVeiculo> controlando = new();

    public void RegistrarDispositivo(IdentidadeDispositivo dispositivo, IdentidadeEletronica eletronica, IdentidadeMicrocontrolador microcontrolador)
    {
        eletronicas[dispositivo] = eletronica;
        microcontroladores[eletronica] = microcontrolador;
    }

    public Task<Result<DispositivoControlandoVeiculo, AvisosDispositivoControlando>> Handle(
        ObterDispositivoControlando<ParametroTipoAplicacaoVeiculo> request, CancellationToken cancellationToken)
    {
        return Task.FromResult(Responder(controlando.GetValueOrDefault(request.Identidade)));
    }

    /// <summary>
    /// A new record has the given widths, realignment corrections of 0 and no antenna offset.
    /// </summary>
    public Task<Result<DispositivoControlandoVeiculo, AvisosDispositivoControlando>> Handle(
        ObterOuInicializarDispositivoControlando<ParametroTipoAplicacaoVeiculo> request, EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        if (!eletronicas.TryGetValue(request.Identidade.IdentidadeDispositivo, out var eletronica))
            return Task.FromResult(Responder(null));
        var registro = controlando.GetOrAdd(request.Identidade, identidade => new DispositivoControlandoVeiculo(identidade, new ComponenteTeorico(),
            eletronica, new ParametroTipoAplicacaoVeiculo { CorrecaoDeRealinhamentoX = 0, CorrecaoDeRealinhamentoY = 0 }, request.Larguras));
        return Task.FromResult(Responder(registro));
    }

    public Task<bool> Handle(AlterarDispositivoControlando<ParametroTipoAplicacaoVeiculo> request, EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        var identidade = request.DispositivoControlando.Identidade;
        if (!controlando.ContainsKey(identidade))
            return Task.FromResult(false);
        controlando[identidade] = Copiar(request.DispositivoControlando);
        return Task.FromResult(true);
    }

    public Task<Result<DispositivoAplicandoVeiculo, AvisosDispositivoAplicando>> Handle(
        ObterOuInicializarDispositivoAplicando<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo> request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        if (!eletronicas.ContainsKey(request.IdentidadeDispositivo))
            return Task.FromResult<Result<DispositivoAplicandoVeiculo, AvisosDispositivoAplicando>>(AvisosDispositivoAplicando.DispositivoNaoRegistrado);
        return Task.FromResult<Result<DispositivoAplicandoVeiculo, AvisosDispositivoAplicando>>(
            aplicando.GetOrAdd(request.IdentidadeDispositivo, dispositivo => new DispositivoAplicandoVeiculo(dispositivo)));
    }

    public Task<IdentidadeMicrocontrolador> Handle(ObterMicrocontrolador request, CancellationToken cancellationToken)
    {
        return Task.FromResult(microcontroladores[request.IdentidadeEletronica]);
    }

    /// <summary>
    /// Callers get a copy, as over the wire: a change reaches the registry only when it is saved.
    /// </summary>
    private static Result<DispositivoControlandoVeiculo, AvisosDispositivoControlando> Responder(DispositivoControlandoVeiculo? registro)
    {
        return registro is null ? AvisosDispositivoControlando.NaoEncontrado : Copiar(registro);
    }

    private static DispositivoControlandoVeiculo Copiar(DispositivoControlandoVeiculo registro)
    {
        var parametros = registro.Parametros;
        return registro with
        {
            ComponenteTeoricoSensorPosicao = new ComponenteTeorico { IdentidadeComponente = registro.ComponenteTeoricoSensorPosicao.IdentidadeComponente },
            Parametros = new ParametroTipoAplicacaoVeiculo
            {
                CorrecaoDeRealinhamentoX = parametros.CorrecaoDeRealinhamentoX, CorrecaoDeRealinhamentoY = parametros.CorrecaoDeRealinhamentoY,
                DeslocamentoAntenaX = parametros.DeslocamentoAntenaX, DeslocamentoAntenaY = parametros.DeslocamentoAntenaY
            },
            Larguras = registro.Larguras.ToList()
        };
    }
}
