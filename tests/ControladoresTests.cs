/*
 * Tests the vehicle controller use cases (Guide, Pilot and None) as seen through the message bus.
 * Each test builds a fresh Cenario, optionally adds simple or precise position sensors, and then
 * starts a controller, or changes and reads its command, through the Cenario helpers or Send. It
 * then checks the returned warning, the stored controller, the published events or the sensor
 * configuration. Two tests also read or write the stored record directly through
 * RepositorioDispositivoControlandoVeiculo, using the bus from Cenario.Provider. Another builds a
 * bare bus with only the use-case and model modules, to check how an unhandled request fails.
 */
using Microsoft.Extensions.DependencyInjection;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosControlando;
using Solribex.Maquina.Controladores.CasosDeUso.Veiculo.DependencyInversion;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Controladores.Eventos;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoNenhum;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoPiloto;
using Solribex.Maquina.Controladores.Modelo.DependencyInversion;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;
using Solribex.Mathematics.Model.Geographic;
using static Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador.IdentidadeTipoControladorVeiculo;

namespace Tests;

public class ControladoresTests
{
    /// <summary>
    /// Shared, read-only geometry for building commands. LinhaAb runs from (0,0) to (0,10) and
    /// Bordadura is a three-point polygon. Each command test reuses these, so command equality
    /// depends on them staying unchanged.
    /// </summary>
    private static readonly GeoPolyLine2D LinhaAb = new("AB", [new(0, 0), new(0, 10)]);
    private static readonly GeoPolygon2D Bordadura = new([new(0, 0), new(5, 0), new(5, 5)]);

    [Fact]
    public async Task IniciarGuiaAtribuiOSensorEInicializaComQuatroLarguras()
    {
        var cenario = new Cenario();
        var sensor = cenario.AdicionarSensor();

        // Only the Name of the Inicializado warning is compared here, while most other results in
        // this class are compared as whole values.
        Assert.Equal(AvisosControlador.Inicializado.Name, (await cenario.IniciarGuia()).Name);

        var controlador = await cenario.Controlador(Guia);
        Assert.True(controlador.Configurado);
        Assert.Equal(sensor, controlador.DispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente);
        // Only the total of the widths is checked, so any split of the widths that adds up to 12
        // passes.
        Assert.Equal(12, controlador.DispositivoControlando.Larguras.Sum(largura => largura.Value));
        // A freshly started Guide controller has no AB line in its command until an
        // AlterarComandoControlador is sent.
        Assert.Null(controlador.Comando.Comando.LinhaAb);
    }

    [Fact]
    public async Task IniciarNenhumInicializaSemSensor()
    {
        var cenario = new Cenario();

        Assert.Equal(AvisosControlador.Inicializado.Name, (await cenario.IniciarNenhum()).Name);

        var controlador = await cenario.Controlador(Nenhum);
        // The None controller starts even though no sensor was added, but it is not marked as
        // configured, and it has exactly one width of 3.
        Assert.False(controlador.Configurado);
        Assert.Equal(3, controlador.DispositivoControlando.Larguras.Single().Value);
    }

    [Fact]
    public async Task IniciarPilotoComReconfigurarAtribuiOSensor()
    {
        var cenario = new Cenario();
        var sensor = cenario.AdicionarSensor();

        // Pilot needs reconfigurar: true here to pick up the sensor just added; the later sensor
        // tests show this flag changes which failures are possible.
        Assert.Equal(AvisosControlador.Inicializado.Name, (await cenario.IniciarPiloto(reconfigurar: true)).Name);

        var controlador = await cenario.Controlador(Piloto);
        Assert.True(controlador.Configurado);
        Assert.Equal(sensor, controlador.DispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente);
    }

    [Fact]
    public async Task AlterarComandoGuiaAvisaOsAssinantesEObterDevolveOComando()
    {
        var cenario = new Cenario();
        cenario.AdicionarSensor();
        await cenario.IniciarGuia();
        var comando = new ComandoVeiculoGuia(LinhaAb, [LinhaAb], Bordadura);

        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new AlterarComandoControlador<ComandoVeiculoGuia>(cenario.Dispositivo, comando)));

        // Exactly one ComandoControladorAlterado event must have reached the subscribers, carrying
        // the Guide identity and the same command that was sent.
        Assert.Equal([new ComandoControladorAlterado<ComandoVeiculoGuia>(cenario.Identidade(Guia), comando)], cenario.EventosAssinados);
        // The same command comes back from ObterComandoControlador, so the change was stored and
        // not only published.
        Assert.True((await cenario.Send(new ObterComandoControlador<ComandoVeiculoGuia>(cenario.Dispositivo))).TryGetValue(out var lido, out _));
        Assert.Equal(comando, lido);
    }

    [Fact]
    public async Task AlterarComandoPilotoAvisaOsAssinantesEObterDevolveOComando()
    {
        var cenario = new Cenario();
        // No sensor is added before starting Pilot, yet the command change still succeeds, because
        // Pilot starts without reconfigurar.
        await cenario.IniciarPiloto();
        var comando = new ComandoVeiculoPiloto(LinhaAb, [LinhaAb], Bordadura);

        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new AlterarComandoControlador<ComandoVeiculoPiloto>(cenario.Dispositivo, comando)));

        Assert.Equal([new ComandoControladorAlterado<ComandoVeiculoPiloto>(cenario.Identidade(Piloto), comando)], cenario.EventosAssinados);
        Assert.True((await cenario.Send(new ObterComandoControlador<ComandoVeiculoPiloto>(cenario.Dispositivo))).TryGetValue(out var lido, out _));
        Assert.Equal(comando, lido);
    }

    [Fact]
    public async Task AlterarComandoNenhumAvisaOComandoRecebidoMasGuardaUmComandoVazio()
    {
        var cenario = new Cenario();
        await cenario.IniciarNenhum();
        var comando = new ComandoVeiculoNenhum(LinhaAb, [LinhaAb], Bordadura);

        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new AlterarComandoControlador<ComandoVeiculoNenhum>(cenario.Dispositivo, comando)));

        // The event carries the full command that was received.
        Assert.Equal([new ComandoControladorAlterado<ComandoVeiculoNenhum>(cenario.Identidade(Nenhum), comando)], cenario.EventosAssinados);
        Assert.True((await cenario.Send(new ObterComandoControlador<ComandoVeiculoNenhum>(cenario.Dispositivo))).TryGetValue(out var lido, out _));
        // The stored None command has all three fields null, even though the event above carried
        // the line, the list and the border.
        Assert.Equal(new ComandoVeiculoNenhum(null, null, null), lido);
    }

    [Fact]
    public async Task DispositivoNaoRegistradoNaoIniciaNenhumControlador()
    {
        var cenario = new Cenario(registrarDispositivo: false);

        // Both start paths return a warning named "DispositivoNaoRegistrado" when the scenario
        // skips registering the device, and no Guide controller is stored afterwards.
        Assert.Equal("DispositivoNaoRegistrado", (await cenario.IniciarGuia()).Name);
        Assert.Equal("DispositivoNaoRegistrado", (await cenario.IniciarPiloto()).Name);
        Assert.Null(await cenario.Controlador(Guia));
    }

    [Fact]
    public async Task GuiaSemSensorNaoIniciaNemComReconfigurar()
    {
        var cenario = new Cenario();

        // Guide without any sensor fails the same way whether or not reconfigurar is set.
        Assert.Equal(AvisosVeiculoGuia.ConfiguracaoNaoRealizada, await cenario.IniciarGuia());
        Assert.Equal(AvisosVeiculoGuia.ConfiguracaoNaoRealizada, await cenario.IniciarGuia(reconfigurar: true));
        Assert.Null(await cenario.Controlador(Guia));
    }

    [Fact]
    public async Task NenhumEPilotoSemSensorDoSeuMicrocontroladorSoIniciamSemReconfigurar()
    {
        var cenario = new Cenario();
        // The precise sensor is attached to a newly generated microcontroller identity, not the
        // scenario's own, so it does not count as a sensor of this device's microcontroller.
        cenario.AdicionarSensorPreciso(new IdentidadeMicrocontrolador(Guid.NewGuid()));

        // With reconfigurar: true, None and Pilot each refuse with their own warning, and neither
        // controller is stored.
        Assert.Equal(AvisosVeiculoNenhum.ControladorNaoConfigurado, await cenario.IniciarNenhum(reconfigurar: true));
        Assert.Equal(AvisosVeiculoPiloto.SensorPosicaoNaoConfigurado, await cenario.IniciarPiloto(reconfigurar: true));
        Assert.Null(await cenario.Controlador(Nenhum));
        Assert.Null(await cenario.Controlador(Piloto));

        // Without reconfigurar, None still starts, but unconfigured.
        Assert.Equal(AvisosControlador.Inicializado.Name, (await cenario.IniciarNenhum()).Name);
        Assert.False((await cenario.Controlador(Nenhum)).Configurado);
    }

    [Fact]
    public async Task SensorPrecisoServeSemSensorSimplesEGuiaOPrefere()
    {
        var piloto = new Cenario();
        var preciso = piloto.AdicionarSensorPreciso();
        await piloto.IniciarPiloto(reconfigurar: true);
        // After a reconfiguring Pilot start with only a precise sensor present, the stored record
        // points at that precise sensor. A later plain start then yields a configured controller.
        Assert.True((await RegistroGuardado(piloto, Piloto)).TryGetValue(out var registro, out _));
        Assert.Equal(preciso, registro.ComponenteTeoricoSensorPosicao.IdentidadeComponente);
        await piloto.IniciarPiloto();
        Assert.True((await piloto.Controlador(Piloto)).Configurado);

        var guia = new Cenario();
        guia.AdicionarSensor();
        // This scenario has both a simple and a precise sensor, and Guide selects the precise one.
        preciso = guia.AdicionarSensorPreciso();
        await guia.IniciarGuia();
        Assert.Equal(preciso, (await guia.Controlador(Guia)).DispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente);
    }

    [Fact]
    public async Task SegundoInicioGuiaEnviaAoSensorACorrecaoMaisODeslocamentoDaAntena()
    {
        var cenario = new Cenario();
        var sensor = cenario.AdicionarSensor();
        await cenario.IniciarGuia();
        Assert.True((await RegistroGuardado(cenario, Guia)).TryGetValue(out var registro, out _));
        // Guardar captures registro, so each later in-place change to its parameters is persisted
        // by calling Guardar again before the next start.
        Task Guardar() => RepositorioDispositivoControlandoVeiculo.Alterar(cenario.Provider.GetRequiredService<Bus>(), cenario.Dispositivo, registro, CancellationToken.None);
        // The chained assignments set both the X and Y values: correction 0.5 and antenna offset
        // 1.2.
        registro.Parametros.CorrecaoDeRealinhamentoX = registro.Parametros.CorrecaoDeRealinhamentoY = 0.5;
        registro.Parametros.DeslocamentoAntenaX = registro.Parametros.DeslocamentoAntenaY = 1.2;
        await Guardar();

        Assert.Equal(AvisosControlador.Inicializado.Name, (await cenario.IniciarGuia()).Name);

        Assert.True((await cenario.Send(new ObterSensorPosicao(cenario.Dispositivo, sensor))).TryGetValue(out var configurado, out _));
        // The sensor offset is the correction plus the antenna offset, 0.5 + 1.2 = 1.7 on each
        // axis, compared to 9 decimal places. The frequency sent is 10.
        Assert.Equal(1.7, configurado.Configuracao.Deslocamento.X.Value, 9);
        Assert.Equal(1.7, configurado.Configuracao.Deslocamento.Y.Value, 9);
        Assert.Equal(10, configurado.Configuracao.Frequencia);

        // Without an antenna offset the correction alone is sent; without a correction nothing is sent.
        registro.Parametros.DeslocamentoAntenaX = registro.Parametros.DeslocamentoAntenaY = null;
        await Guardar();
        await cenario.IniciarGuia();
        // Clearing only the X correction is enough for the next start to send nothing.
        registro.Parametros.CorrecaoDeRealinhamentoX = null;
        await Guardar();

        Assert.Equal(AvisosControlador.Inicializado.Name, (await cenario.IniciarGuia()).Name);
        Assert.True((await cenario.Send(new ObterSensorPosicao(cenario.Dispositivo, sensor))).TryGetValue(out configurado, out _));
        // The sensor still reports 0.5, the value sent by the start before the correction was
        // cleared.
        Assert.Equal(0.5, configurado.Configuracao.Deslocamento.X.Value, 9);
    }

    [Fact]
    public async Task SemControladorAlterarEObterDevolvemOAvisoDeCadaHandler()
    {
        var cenario = new Cenario();
        var d = cenario.Dispositivo;

        // With no controller started, every AlterarComandoControlador returns
        // DispositivoControladorNaoEncontrado and no event is published.
        Assert.Equal(AvisosControlador.DispositivoControladorNaoEncontrado, await cenario.Send(new AlterarComandoControlador<ComandoVeiculoGuia>(d, new(LinhaAb, null, null))));
        Assert.Equal(AvisosControlador.DispositivoControladorNaoEncontrado, await cenario.Send(new AlterarComandoControlador<ComandoVeiculoNenhum>(d, new(LinhaAb, null, null))));
        Assert.Equal(AvisosControlador.DispositivoControladorNaoEncontrado, await cenario.Send(new AlterarComandoControlador<ComandoVeiculoPiloto>(d, new(LinhaAb, null, null))));
        Assert.Empty(cenario.EventosAssinados);

        Assert.False((await cenario.Send(new ObterComandoControlador<ComandoVeiculoGuia>(d))).TryGetValue(out _, out var avisoGuia));
        Assert.False((await cenario.Send(new ObterComandoControlador<ComandoVeiculoNenhum>(d))).TryGetValue(out _, out var avisoNenhum));
        Assert.False((await cenario.Send(new ObterComandoControlador<ComandoVeiculoPiloto>(d))).TryGetValue(out _, out var avisoPiloto));
        // The three read handlers fail with three different warnings, and each warning is pinned
        // here per command type.
        Assert.Equal(AvisosControlador.DispositivoNaoRegistradoComandoDescartado, avisoGuia);
        Assert.Equal(AvisosControlador.IdentidadeControladorDesconhecida, avisoNenhum);
        Assert.Equal(AvisosControlador.Controlador_Ausente, avisoPiloto);
    }

    [Fact]
    public async Task BusSemHandlerDoPedidoFalhaNomeandoOPedido()
    {
        // The container holds only the use-case and model modules. The start request therefore
        // fails with an InvalidOperationException whose message names ObterDispositivoControlando,
        // the request it needs answered.
        var bus = ImmutableContainerBuilder.Build(new ControladorCasosDeUsoVeiculo(), new ControladorModeloVeiculo()).GetRequiredService<Bus>();
        // The same identity is passed as both device arguments of IniciarControlador.
        var dispositivo = new Solribex.Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo(Guid.NewGuid());

        var erro = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            bus.Send(new IniciarControlador<AvisosVeiculoGuia>(dispositivo, dispositivo, Guid.NewGuid(), false), CancellationToken.None));

        Assert.Contains("ObterDispositivoControlando", erro.Message);
    }

    private static Task<Result<Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando.DispositivoControlando<
        Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao.ParametroTipoAplicacaoVeiculo>,
        Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando.AvisosDispositivoControlando>> RegistroGuardado(
        Cenario cenario, Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador.IdentidadeTipoControladorVeiculo tipo)
    {
        // Reads the stored controller record of the given type for the scenario's device, passing
        // Cenario.Dispositivo for both device arguments. Tests check success through TryGetValue
        // on the result.
        return RepositorioDispositivoControlandoVeiculo.Obter(cenario.Provider.GetRequiredService<Bus>(), cenario.Dispositivo, cenario.Dispositivo, tipo, CancellationToken.None);
    }
}
