using Microsoft.Extensions.DependencyInjection;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Trabalhos.Dados;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoNenhum;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos.VeiculoGuia;
using Solribex.Maquina.Controladores.Modelo;
using Solribex.Maquina.Controladores.Modelo.Veiculo;
using Solribex.Maquina.Controladores.Modelo.Veiculo.AgregadoVeiculo;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Geographic;
using static Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador.IdentidadeTipoControladorVeiculo;

namespace Tests;

public class ComandosGuiaTests
{
    private static readonly GeoPolyLine2D LinhaA = new("A", [new(0, 0), new(0, 10)]);
    private static readonly GeoPolyLine2D LinhaB = new("B", [new(5, 0), new(5, 10)]);
    private static readonly GeoPolygon2D Bordadura = new([new(0, 0), new(5, 0), new(5, 5)]);

    private readonly Cenario cenario = new();

    [Fact]
    public async Task CriarLinhaAbAlteraOComandoEGuardaALinha()
    {
        var guia = await IniciarGuia();

        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoCriarLinhaAb(guia, LinhaA)));

        Assert.Equal(LinhaA, (await ComandoGuia()).LinhaAb);
        var eventos = cenario.EventosRecebidos;
        // Events come in publication order: the line's creation comes first, then the saved lines,
        // which here hold only LinhaA.
        Assert.Equal(new EventoVeiculoLinhaAbCriada(guia, LinhaA), eventos[0]);
        Assert.Equal([LinhaA], Assert.IsType<EventoVeiculoLinhasAbSalvas>(eventos[1]).CurvasSalvas.Curvas);
    }

    [Fact]
    public async Task ImportarLinhasAlteraAsLinhasGuia()
    {
        var guia = await IniciarGuia();
        GeoPolyLine2D[] linhas = [LinhaA, LinhaB];

        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoImportarLinhas(guia, linhas, true)));

        // Same, not Equal: the stored guide command keeps the array that was sent.
        Assert.Same(linhas, (await ComandoGuia()).LinhasGuia);
        // Importing publishes exactly one event and nothing else.
        Assert.Equal([new EventoVeiculoLinhasGuiaCriadas(guia, linhas, 0, 0, true)], cenario.EventosRecebidos);
    }

    [Fact]
    public async Task CriarBordaduraGuardaABordaduraEPausarSoDizSeElaExiste()
    {
        var guia = await IniciarGuia();

        // With the third argument true, nothing is stored and only an event telling whether a
        // border exists is sent; it is false here because none is stored yet.
        await cenario.Send(new ComandoVeiculoCriarBordadura(guia, false, true, Bordadura));
        Assert.Null((await ComandoGuia()).Bordadura);
        // With the third argument false, the border is stored and the event reports it as closed.
        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoCriarBordadura(guia, false, false, Bordadura)));
        Assert.Same(Bordadura, (await ComandoGuia()).Bordadura);
        // The same call made once a border exists reports true and leaves the stored border as it
        // was, even though the polygon passed is empty.
        await cenario.Send(new ComandoVeiculoCriarBordadura(guia, true, true, new GeoPolygon2D([])));

        var eventos = cenario.EventosRecebidos;
        Assert.Equal(new EventoVeiculoBordaduraCriadaNaoCriada(guia, false), eventos[0]);
        var criada = Assert.IsType<EventoVeiculoBordaduraCriada>(eventos[1]);
        Assert.Same(Bordadura, criada.Bordadura);
        Assert.True(criada.BordaduraClosed);
        Assert.Equal(new EventoVeiculoBordaduraCriadaNaoCriada(guia, true), eventos[2]);
        Assert.Same(Bordadura, (await ComandoGuia()).Bordadura);
    }

    [Fact]
    public async Task IniciarBordaduraApagaABordaduraEGuardaODeslocamento()
    {
        var guia = await IniciarGuia();
        await cenario.Send(new ComandoVeiculoCriarBordadura(guia, true, false, Bordadura));

        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoIniciarBordadura(guia, new Metre(2))));

        // The border is cleared from the guide command, while the offset goes to the specific
        // controller; the last event reports that no border exists.
        Assert.Null((await ComandoGuia()).Bordadura);
        Assert.Equal(new Metre(2), (await Especifico()).DeslocamentoBordadura);
        Assert.Equal(new EventoVeiculoBordaduraCriadaNaoCriada(guia, false), cenario.EventosRecebidos[^1]);
    }

    [Fact]
    public async Task TrocarBufferMudaOLadoSemEventos()
    {
        var guia = await IniciarGuia();

        // Only the specific controller's side flag changes, and no event reaches the display
        // device.
        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoTrocarBordaduraBuffer(guia, true)));

        Assert.True((await Especifico()).DireitaBuffer);
        Assert.Empty(cenario.EventosRecebidos);
    }

    [Fact]
    public async Task CriarBandeiraGuardaABandeira()
    {
        var guia = await IniciarGuia();

        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoCriarBandeira(guia, new(1, 2))));

        Assert.Equal([new Position2D(1, 2)], (await Especifico()).Bandeiras);
        Assert.Equal([new EventoVeiculoBandeiraCriada(guia, new(1, 2))], cenario.EventosRecebidos);
    }

    [Fact]
    public async Task MostrarUltimaBandeiraMostraAUltimaOuAPosicaoDadaSemBandeiras()
    {
        var guia = await IniciarGuia();

        // With no flags yet, the command publishes a flag-created event at the given position (9,
        // 9). Once flags (1, 2) and (3, 4) exist, the same command publishes the last of them, (3,
        // 4), instead.
        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoMostrarUltimaBandeira(guia, new(9, 9))));
        await cenario.Send(new ComandoVeiculoCriarBandeira(guia, new(1, 2)));
        await cenario.Send(new ComandoVeiculoCriarBandeira(guia, new(3, 4)));
        await cenario.Send(new ComandoVeiculoMostrarUltimaBandeira(guia, new(9, 9)));

        var eventos = cenario.EventosRecebidos;
        Assert.Equal(new EventoVeiculoBandeiraCriada(guia, new(9, 9)), eventos[0]);
        Assert.Equal(new EventoVeiculoBandeiraCriada(guia, new(3, 4)), eventos[^1]);
    }

    [Fact]
    public async Task ManobraViraNoFimDaLinhaAbComALarguraDeTrabalho()
    {
        var guia = await IniciarGuia();
        // The line ends with a segment from (0, 10) to (-5, 10); the manoeuvre event is expected
        // at that end point, with an angle of 270 and the requested right side.
        await cenario.Send(new ComandoVeiculoCriarLinhaAb(guia, new GeoPolyLine2D("L", [new(0, 0), new(0, 10), new(-5, 10)])));

        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoManobra(guia, true)));

        var manobra = Assert.IsType<EventoVeiculoManobraCriada>(cenario.EventosRecebidos[^1]);
        Assert.Equal(new Metre(12), manobra.Size);
        Assert.Equal(new Position2D(-5, 10), manobra.Position);
        // Compared to 9 decimal places because the angle is a floating value.
        Assert.Equal(270, manobra.Angle.Value, 9);
        Assert.True(manobra.Direita);
    }

    [Fact]
    public async Task ManobraSemLinhaAbAvisaENaoPublica()
    {
        var guia = await IniciarGuia();

        // Without an AB line, the handler answers LinhaAbAusente and publishes nothing.
        Assert.Equal(AvisosControlador.LinhaAbAusente, await cenario.Send(new ComandoVeiculoManobra(guia, false)));

        Assert.Empty(cenario.EventosRecebidos);
    }

    [Fact]
    public async Task RealinharDesviaALinhaDeReferenciaPelaLargura()
    {
        // Realignment targets the none controller, which is started here without adding a sensor.
        await cenario.IniciarNenhum();
        var nenhum = cenario.Identidade(Nenhum);

        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoRealinhar(nenhum, DirecaoDeRealinhamento.Direita, LinhaA)));
        await cenario.Send(new ComandoVeiculoRealinhar(nenhum, DirecaoDeRealinhamento.Esquerda, LinhaA));

        // Cast throws if an event of any other type was recorded, so this also asserts that
        // realigning publishes only AB-line events.
        var eventos = cenario.EventosRecebidos.Cast<EventoVeiculoLinhaAbCriada>().ToList();
        // Both shifts start from LinhaA at x = 0: Direita moves it to x = 3 and Esquerda to x =
        // -3, not back to 0, so each realignment offsets the line it is given, not the previous
        // result.
        Assert.Equal([new Position2D(3, 0), new Position2D(3, 10)], eventos[0].LinhaAb.Pontos);
        Assert.Equal([new Position2D(-3, 0), new Position2D(-3, 10)], eventos[1].LinhaAb.Pontos);
        Assert.True((await cenario.Send(new ObterComandoControlador<ComandoVeiculoNenhum>(cenario.Dispositivo))).TryGetValue(out var comando, out _));
        // The none command keeps the very line carried by the second, latest event.
        Assert.Same(eventos[1].LinhaAb, comando.LinhaAb);
    }

    [Fact]
    public async Task ApagarLinhaGuardadaTiraALinhaDasSalvas()
    {
        var guia = await IniciarGuia();
        await cenario.Send(new ComandoVeiculoCriarLinhaAb(guia, LinhaA));
        await cenario.Send(new ComandoVeiculoCriarLinhaAb(guia, LinhaB));

        // Deleting an unknown name still publishes the saved lines, so the last two saved-lines
        // events both hold only LinhaB; the answer to that call is not checked.
        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoApagarLinhaGuardada(guia, "A")));
        await cenario.Send(new ComandoVeiculoApagarLinhaGuardada(guia, "desconhecida"));

        Assert.Equal(["B"], (await Especifico()).LinhasGuardadas.Keys);
        var salvas = cenario.EventosRecebidos.OfType<EventoVeiculoLinhasAbSalvas>().Select(evento => evento.CurvasSalvas.Curvas).ToList();
        Assert.Equal([LinhaB], salvas[^2]);
        Assert.Equal([LinhaB], salvas[^1]);
    }

    [Fact]
    public async Task ComandoMaquinaDeEstadosGuardaOComando()
    {
        var guia = await IniciarGuia();

        Assert.Equal(AvisosControlador.AlteracaoRealizada, await cenario.Send(new ComandoVeiculoGuiaComandoMaquinaDeEstados(guia, ComandoMaquinaDeEstados.Pausar)));

        Assert.Equal(ComandoMaquinaDeEstados.Pausar, (await Especifico()).ComandoMaquinaDeEstados);
    }

    [Fact]
    public async Task ComandoSemControladorAvisaENaoPublica()
    {
        // The device is registered but no guide controller was started, so the command finds no
        // controller and publishes nothing.
        Assert.Equal(AvisosControlador.DispositivoControladorNaoEncontrado, await cenario.Send(new ComandoVeiculoCriarBandeira(cenario.Identidade(Guia), new(1, 2))));

        Assert.Empty(cenario.EventosRecebidos);
    }

    [Fact]
    public async Task EventoDominioEnviaOEventoAoDispositivoControlado()
    {
        // Domain events reach the display device without any controller being started or any
        // command being sent.
        var eventos = cenario.Provider.GetRequiredService<EventoDominioControladorVeiculo>();

        await eventos.VelocidadeMudada(cenario.Identidade(Guia), new KilometrePerHour(8), CancellationToken.None);

        Assert.Equal([new EventoVeiculoVelocidadeMudada(cenario.Identidade(Guia), new KilometrePerHour(8))], cenario.EventosRecebidos);
    }

    private async Task<Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados.IdentidadeDispositivoControlando> IniciarGuia()
    {
        // A plain position sensor is added before starting; the answer to the start request is not
        // checked.
        cenario.AdicionarSensor();
        await cenario.IniciarGuia();
        return cenario.Identidade(Guia);
    }

    private async Task<ComandoVeiculoGuia> ComandoGuia()
    {
        // Asserting TryGetValue makes a missing command fail here rather than as a null reference
        // later.
        Assert.True((await cenario.Send(new ObterComandoControlador<ComandoVeiculoGuia>(cenario.Dispositivo))).TryGetValue(out var comando, out _));
        return comando;
    }

    /// <summary>
    /// The cast throws if the restored controller's specific part is of another type, which fails
    /// the test.
    /// </summary>
    private async Task<ControladorEspecificoVeiculo> Especifico() => (ControladorEspecificoVeiculo)(await cenario.Controlador(Guia)).Especifico;
}
