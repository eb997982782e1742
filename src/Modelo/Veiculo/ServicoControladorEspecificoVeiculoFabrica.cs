/*
 * Carries out vehicle guidance commands on controllers kept in RepositorioControlador, each one
 * through Alterar. Alterar restores the controller by its controlling identity, hands the shared
 * command and the ControladorEspecificoVeiculo to a change, then stores the controller again.
 * Changes write either to ComandoVeiculo (AB line, guide lines, border) or to the vehicle state
 * (flags, saved lines, offset), and report through EventoDominioControladorVeiculo while the
 * change runs. Criar makes the vehicle part that Alterar later casts back. With no stored
 * controller, every command returns ControladorAusente and sends no event.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Trabalhos.Dados;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Controladores.Modelo.Veiculo.AgregadoVeiculo;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.PlaneAngle;
using Solribex.Mathematics.Model.Geographic;
using ControladorVeiculo = Solribex.Maquina.Controladores.Modelo.AgregadoControladores.Controlador<
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores.MetasSensorVeiculo,
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes.MetasAlarmeVeiculo,
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores.MetasIndicadorVeiculo,
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao.ParametroTipoAplicacaoVeiculo,
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores.IndicadoresVeiculo,
    Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores.SensoresVeiculo,
    Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos.ComandoVeiculo>;

namespace Solribex.Maquina.Controladores.Modelo.Veiculo;

/// <summary>
/// Creates the vehicle controllers' own part and carries out the guidance commands on a started controller,
/// sending each outcome as an event to the controlled device.
/// </summary>
public sealed class ServicoControladorEspecificoVeiculoFabrica(
    RepositorioControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> repositorio,
    EventoDominioControladorVeiculo eventos)
    : ServicoControladorEspecificoFabrica<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo>
{
    /// <summary>
    /// Every vehicle controller's own part has to come from here. Alterar casts Especifico to
    /// ControladorEspecificoVeiculo, and that cast throws for any other type.
    /// </summary>
    public override ControladorEspecifico<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> Criar(
        IdentidadeTipoControlador identidadeTipoControlador)
    {
        return new ControladorEspecificoVeiculo(identidadeTipoControlador);
    }

    /// <summary>
    /// The new AB line becomes the command's line and is kept among the saved lines under its name.
    /// </summary>
    public Task<DomainEvent> ComandoCriarLinhaAbAlterado(IdentidadeDispositivoControlando identidade, GeoPolyLine2D linhaAb, CancellationToken cancellationToken)
    {
        return Alterar(identidade, async (controlador, especifico) =>
        {
            // The line replaces the command's current AB line. It is also saved under its Nome, so
            // a later line with the same name overwrites the saved entry instead of adding a
            // second one.
            controlador.Comando.Comando.LinhaAb = linhaAb;
            especifico.LinhasGuardadas[linhaAb.Nome] = linhaAb;
            await eventos.LinhaAbCriada(identidade, linhaAb, cancellationToken).NoSync();
            // Sent after LinhaAbCriada and carries every saved line, which by now includes the new
            // one.
            await eventos.LinhasAbSalvas(identidade, LinhasSalvas(especifico), cancellationToken).NoSync();
        }, cancellationToken);
    }

    public Task<DomainEvent> ComandoVeiculoImportarLinhasAlterado(IdentidadeDispositivoControlando identidade, IEnumerable<GeoPolyLine2D> linhasGuia,
        bool salvarInfoPlanejamento, CancellationToken cancellationToken)
    {
        return Alterar(identidade, async (controlador, _) =>
        {
            // The sequence is stored as the same object it arrived as. Whoever reads LinhasGuia
            // later enumerates exactly what the caller passed in.
            controlador.Comando.Comando.LinhasGuia = linhasGuia;
            // Importing resets the selected and zero indexes to 0 and forwards
            // salvarInfoPlanejamento as planejamentoCompleto.
            await eventos.LinhasGuiaCriadas(identidade, linhasGuia, 0, 0, salvarInfoPlanejamento, cancellationToken).NoSync();
        }, cancellationToken);
    }

    /// <summary>
    /// A pause only reports whether a border exists; otherwise the border is taken, closed once it is no longer being drawn.
    /// </summary>
    public Task<DomainEvent> ComandoCriarBordaduraAlterado(IdentidadeDispositivoControlando identidade, bool criando, bool pausar,
        GeoPolygon2D bordadura, CancellationToken cancellationToken)
    {
        return Alterar(identidade, async (controlador, _) =>
        {
            var comando = controlador.Comando.Comando;
            // With pausar set, the bordadura argument is ignored and nothing changes. The event
            // only says whether the command already holds a border: true after an earlier unpaused
            // call, false after ComandoVeiculoIniciarBordaduraAlterado.
            if (pausar)
            {
                await eventos.BordaduraCriadaNaoCriada(identidade, comando.Bordadura != null, cancellationToken).NoSync();
                return;
            }
            comando.Bordadura = bordadura;
            // The border counts as closed once creation has ended. When criando is true the event
            // carries bordaduraClosed false; when criando is false it carries true.
            await eventos.BordaduraCriada(identidade, bordadura, !criando, cancellationToken).NoSync();
        }, cancellationToken);
    }

    public Task<DomainEvent> ComandoVeiculoIniciarBordaduraAlterado(IdentidadeDispositivoControlando identidade, Metre deslocamentoBordadura,
        CancellationToken cancellationToken)
    {
        return Alterar(identidade, async (controlador, especifico) =>
        {
            especifico.DeslocamentoBordadura = deslocamentoBordadura;
            // Clearing the border here makes a later paused ComandoCriarBordaduraAlterado report
            // false until a new border arrives.
            controlador.Comando.Comando.Bordadura = null;
            await eventos.BordaduraCriadaNaoCriada(identidade, false, cancellationToken).NoSync();
        }, cancellationToken);
    }

    public Task<DomainEvent> ComandoVeiculoTrocarBufferAlterado(IdentidadeDispositivoControlando identidade, bool direitaBuffer, CancellationToken cancellationToken)
    {
        // Only the vehicle state changes and no event is sent. The controller is still stored
        // again, and the call answers Corretamente.
        return Alterar(identidade, (_, especifico) =>
        {
            especifico.DireitaBuffer = direitaBuffer;
            return Task.CompletedTask;
        }, cancellationToken);
    }

    public Task<DomainEvent> ComandoCriarBandeiraAlterado(IdentidadeDispositivoControlando identidade, Position2D posicaoBandeira, CancellationToken cancellationToken)
    {
        return Alterar(identidade, async (_, especifico) =>
        {
            especifico.Bandeiras.Add(posicaoBandeira);
            await eventos.BandeiraCriada(identidade, posicaoBandeira, cancellationToken).NoSync();
        }, cancellationToken);
    }

    /// <summary>
    /// Shows the last flag created, or the given position when there is none.
    /// </summary>
    public Task<DomainEvent> ComandoMostrarUltimaBandeiraAlterado(IdentidadeDispositivoControlando identidade, Position2D posicaoBandeira, CancellationToken cancellationToken)
    {
        return Alterar(identidade, async (_, especifico) =>
        {
            // The given position is only a fallback and is never added to Bandeiras. With flags
            // (1,2) and then (3,4) stored, (3,4) is sent whatever position is passed.
            var ultima = especifico.Bandeiras.Count > 0 ? especifico.Bandeiras[^1] : posicaoBandeira;
            await eventos.BandeiraCriada(identidade, ultima, cancellationToken).NoSync();
        }, cancellationToken);
    }

    /// <summary>
    /// The manoeuvre turns at the end of the AB line: its size is the working width and its angle the heading of the
    /// line's last segment, in degrees clockwise from north.
    /// </summary>
    public Task<DomainEvent> ComandoManobraAlterado(IdentidadeDispositivoControlando identidade, bool direita, CancellationToken cancellationToken)
    {
        return Alterar(identidade, async (controlador, _) =>
        {
            var linhaAb = controlador.Comando.Comando.LinhaAb;
            // Without an AB line, the change returns SemLinhaAb instead of Corretamente and sends
            // no event. Alterar still stores the controller again.
            if (linhaAb is null)
                return AlteracaoRealizada.SemLinhaAb;
            // Reads the last two points, so the AB line must have at least two; the manoeuvre is
            // placed at the last point.
            var (anterior, ultimo) = (linhaAb.Pontos[^2], linhaAb.Pontos[^1]);
            // Atan2 takes the X difference first, so the angle is measured from the Y axis. A last
            // segment from (0,0) to (1,1) gives 45, and one from (0,0) to (-1,0) gives -90.
            var rumo = Math.Atan2(ultimo.X - anterior.X, ultimo.Y - anterior.Y) * 180 / Math.PI;
            // Adding 360 before taking the remainder maps -180..180 onto 0..360, so -90 becomes
            // 270 while 45 stays 45. The size is the summed width: for widths 1.5 and 2.5 it is 4.
            // With no widths it is 0.
            await eventos.ManobraCriada(identidade, new Metre(Largura(controlador)), ultimo, new ArcDegree((rumo + 360) % 360), direita,
                cancellationToken).NoSync();
            return AlteracaoRealizada.Corretamente;
        }, cancellationToken);
    }

    /// <summary>
    /// The reference line moved sideways by the working width, square to its first segment, becomes the AB line.
    /// </summary>
    public Task<DomainEvent> ComandoRealinharAlterado(IdentidadeDispositivoControlando identidade, DirecaoDeRealinhamento direcaoDeRealinhamento,
        GeoPolyLine2D linhaReferencia, CancellationToken cancellationToken)
    {
        return Alterar(identidade, async (controlador, _) =>
        {
            // Only the first segment sets the direction of the shift, and the same shift is
            // applied to every point. The whole line therefore moves by one offset, not by an
            // offset per segment.
            var (a, b) = (linhaReferencia.Pontos[0], linhaReferencia.Pontos[1]);
            var sentido = direcaoDeRealinhamento == DirecaoDeRealinhamento.Direita ? 1 : -1;
            // Dividing by the first segment's length makes the shift exactly one working width
            // long, so the first two points must differ. Direita gives +1 and Esquerda -1. For
            // a=(0,0), b=(0,10) and width 3, escala is 0.3 to the right and -0.3 to the left.
            var escala = sentido * Largura(controlador) / Math.Sqrt(Math.Pow(b.X - a.X, 2) + Math.Pow(b.Y - a.Y, 2));
            // (b.Y-a.Y, a.X-b.X) is the segment direction turned a quarter turn clockwise. In the
            // example it is (10,0), which gives (dx,dy) = (3,0) to the right and (-3,0) to the
            // left.
            var (dx, dy) = ((b.Y - a.Y) * escala, (a.X - b.X) * escala);
            // The with expression keeps the reference line's other properties, its name among
            // them, and replaces only the points. The realigned line becomes the AB line without
            // being added to LinhasGuardadas.
            var linhaAb = linhaReferencia with { Pontos = linhaReferencia.Pontos.Select(p => new Position2D(p.X + dx, p.Y + dy)).ToList() };
            controlador.Comando.Comando.LinhaAb = linhaAb;
            await eventos.LinhaAbCriada(identidade, linhaAb, cancellationToken).NoSync();
        }, cancellationToken);
    }

    public Task<DomainEvent> ComandoVeiculoApagarLinhaGuardadaAlterado(IdentidadeDispositivoControlando identidade, string nomeDaLinha, CancellationToken cancellationToken)
    {
        return Alterar(identidade, async (_, especifico) =>
        {
            // Removing an unknown name changes nothing, but the saved list is still sent.
            especifico.LinhasGuardadas.Remove(nomeDaLinha);
            await eventos.LinhasAbSalvas(identidade, LinhasSalvas(especifico), cancellationToken).NoSync();
        }, cancellationToken);
    }

    public Task<DomainEvent> ComandoVeiculoComandoMaquinaDeEstadosAlterado(IdentidadeDispositivoControlando identidade, ComandoMaquinaDeEstados comandoMaquinaDeEstados,
        CancellationToken cancellationToken)
    {
        return Alterar(identidade, (_, especifico) =>
        {
            especifico.ComandoMaquinaDeEstados = comandoMaquinaDeEstados;
            return Task.CompletedTask;
        }, cancellationToken);
    }

    /// <summary>
    /// Restores the controller of the identity, applies the change and saves it; with no controller nothing happens.
    /// </summary>
    private async Task<DomainEvent> Alterar(IdentidadeDispositivoControlando identidade,
        Func<ControladorVeiculo, ControladorEspecificoVeiculo, Task<DomainEvent>> alteracao, CancellationToken cancellationToken)
    {
        // The restored controller is the stored instance itself, so the change acts on it
        // directly. Guardar then puts the same object back under the same identity.
        var controlador = await repositorio.Restaurar(identidade, cancellationToken).NoSync();
        if (controlador is null)
            return AlteracaoRealizada.ControladorAusente;
        // The change's own result is returned, which is how ComandoManobraAlterado can answer
        // SemLinhaAb.
        var resultado = await alteracao(controlador, (ControladorEspecificoVeiculo)controlador.Especifico).NoSync();
        await repositorio.Guardar(controlador, cancellationToken).NoSync();
        return resultado;
    }

    /// <summary>
    /// Lambdas that return no event bind to this overload, which answers Corretamente once the
    /// change completes. A lambda that returns a DomainEvent, as in ComandoManobraAlterado, binds
    /// to the overload above.
    /// </summary>
    private Task<DomainEvent> Alterar(IdentidadeDispositivoControlando identidade,
        Func<ControladorVeiculo, ControladorEspecificoVeiculo, Task> alteracao, CancellationToken cancellationToken)
    {
        return Alterar(identidade, async (controlador, especifico) =>
        {
            await alteracao(controlador, especifico).NoSync();
            return AlteracaoRealizada.Corretamente;
        }, cancellationToken);
    }

    /// <summary>
    /// The working width: the sum of the record's widths.
    /// </summary>
    private static double Largura(ControladorVeiculo controlador) => controlador.DispositivoControlando.Larguras.Sum(largura => largura.Value);

    /// <summary>
    /// Builds a new list on each call, so a line added to or removed from LinhasGuardadas after the
    /// event is sent does not reach the list that event carries.
    /// </summary>
    private static InformacaoCurvaAB LinhasSalvas(ControladorEspecificoVeiculo especifico) => new(especifico.LinhasGuardadas.Values.ToList());
}
