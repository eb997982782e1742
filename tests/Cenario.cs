/*
 * Supports the vehicle controller tests. Each instance builds its own provider in the constructor
 * and gets fresh device and microcontroller identities. Tests start a controller through the bus
 * with one of the Iniciar helpers, usually after adding a sensor, and then send commands with
 * Send. They read results back through three routes: events sent to the display device through
 * EventosRecebidos, command-changed events through EventosAssinados, and stored controller state
 * through Controlador. Identidade builds the key that both the commands and Controlador use for
 * one controller type.
 */
using Microsoft.Extensions.DependencyInjection;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Controladores.CasosDeUso.Veiculo.DependencyInversion;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Controladores.Eventos;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoNenhum;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoPiloto;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Controladores.Modelo.DependencyInversion;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Stubs;

namespace Tests;

/// <summary>
/// The container as the example composes it, plus a test subscriber, with one device registered on the registry stand-in.
/// </summary>
internal sealed class Cenario
{
    public Cenario(bool registrarDispositivo = true)
    {
        Provider = ImmutableContainerBuilder.Build(new ControladorCasosDeUsoVeiculo(), new ControladorModeloVeiculo(), new ControladorStubs(), new AssinantesTeste());
        // Dispositivo and Microcontrolador get their values from property initialisers, which run
        // before this body, so the registration already uses their final values; the electronics
        // identity made here is not kept.
        if (registrarDispositivo)
            Provider.GetRequiredService<ServidorCadastro>().RegistrarDispositivo(Dispositivo, new IdentidadeEletronica(Guid.NewGuid()), Microcontrolador);
    }

    public IServiceProvider Provider { get; }
    public IdentidadeDispositivo Dispositivo { get; } = new(Guid.NewGuid());
    public IdentidadeMicrocontrolador Microcontrolador { get; } = new(Guid.NewGuid());
    public DispositivoSensoresPosicao Sensores => Provider.GetRequiredService<DispositivoSensoresPosicao>();
    public IReadOnlyList<object> EventosRecebidos => Provider.GetRequiredService<DispositivoExibicao>().Eventos(Dispositivo);
    /// <summary>
    /// Unlike EventosRecebidos, this is the subscriber's live list, which keeps growing as events
    /// arrive.
    /// </summary>
    public List<object> EventosAssinados => Provider.GetRequiredService<AssinanteComandos>().Eventos;

    public Task<T> Send<T>(Request<T> request) => Provider.GetRequiredService<Bus>().Send(request, CancellationToken.None);

    public IdentidadeDispositivoControlando Identidade(IdentidadeTipoControladorVeiculo tipo)
    {
        // The vehicle controller type is passed as its byte value and paired with the vehicle
        // application type; commands and Controlador build the key this same way to reach the
        // controller that the Iniciar helpers started.
        return new IdentidadeDispositivoControlando(Dispositivo, new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, (byte)tipo));
    }

    public IdentidadeComponente AdicionarSensor()
    {
        var identidade = new IdentidadeComponente(Guid.NewGuid());
        Sensores.AdicionarSensor(Microcontrolador, new SensorPosicao(identidade, new ConfiguracaoSensorPosicao(1, 10, Origem, 0.2, 0.3, 0.5)));
        return identidade;
    }

    public IdentidadeComponente AdicionarSensorPreciso(IdentidadeMicrocontrolador? microcontrolador = null)
    {
        var identidade = new IdentidadeComponente(Guid.NewGuid());
        Sensores.AdicionarSensorPreciso(microcontrolador ?? Microcontrolador, new SensorPosicaoPreciso(identidade, new ConfiguracaoSensorPosicaoPreciso(2, 20, Origem, 0.2, 0.3, 0.5)));
        return identidade;
    }

    /// <summary>
    /// Dispositivo fills both device arguments and each call takes a new Guid; the three helpers
    /// differ only in the type argument of the request.
    /// </summary>
    public Task<AvisosVeiculoGuia> IniciarGuia(bool reconfigurar = false) => Send(new IniciarControlador<AvisosVeiculoGuia>(Dispositivo, Dispositivo, Guid.NewGuid(), reconfigurar));

    public Task<AvisosVeiculoNenhum> IniciarNenhum(bool reconfigurar = false) => Send(new IniciarControlador<AvisosVeiculoNenhum>(Dispositivo, Dispositivo, Guid.NewGuid(), reconfigurar));

    public Task<AvisosVeiculoPiloto> IniciarPiloto(bool reconfigurar = false) => Send(new IniciarControlador<AvisosVeiculoPiloto>(Dispositivo, Dispositivo, Guid.NewGuid(), reconfigurar));

    public async Task<Controlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo>> Controlador(
        IdentidadeTipoControladorVeiculo tipo)
    {
        // Reads the stored controller through the repository rather than through the bus. The
        // result is not checked for null, so call this only for a controller type that was
        // started.
        var repositorio = Provider.GetRequiredService<RepositorioControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo>>();
        return (await repositorio.Restaurar(Identidade(tipo), CancellationToken.None))!;
    }

    private static readonly PositionUtm2D Origem = new(new Metre(0), new Metre(0));
}

/// <summary>
/// Records the command-changed events of the guide, none and pilot commands in one list, in the
/// order they are handled.
/// </summary>
internal sealed class AssinanteComandos :
    Solribex.Framework.Aplicacao.Messaging.EventHandler<ComandoControladorAlterado<ComandoVeiculoGuia>>,
    Solribex.Framework.Aplicacao.Messaging.EventHandler<ComandoControladorAlterado<ComandoVeiculoNenhum>>,
    Solribex.Framework.Aplicacao.Messaging.EventHandler<ComandoControladorAlterado<ComandoVeiculoPiloto>>
{
    public List<object> Eventos { get; } = [];

    public Task Handle(ComandoControladorAlterado<ComandoVeiculoGuia> evento, CancellationToken cancellationToken) => Registrar(evento);

    public Task Handle(ComandoControladorAlterado<ComandoVeiculoNenhum> evento, CancellationToken cancellationToken) => Registrar(evento);

    public Task Handle(ComandoControladorAlterado<ComandoVeiculoPiloto> evento, CancellationToken cancellationToken) => Registrar(evento);

    private Task Registrar(object evento)
    {
        Eventos.Add(evento);
        return Task.CompletedTask;
    }
}

/// <summary>
/// Adds the test subscriber to the container that Cenario builds; the tests expect the bus to hand
/// events to the same instance that EventosAssinados reads.
/// </summary>
internal sealed class AssinantesTeste() : ImmutableContainerBuilder(GetRegistrations().WithAbstractions())
{
    private static IEnumerable<ContainerRegistration> GetRegistrations()
    {
        yield return CreateSingleton<AssinanteComandos>();
    }
}
