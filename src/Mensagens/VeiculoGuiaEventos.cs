/*
 * Event records of vehicle guidance, each tagged with the controlled identity whose controller
 * produced it. Their fields mirror the parameters of the same-named methods of
 * EventoDominioControladorVeiculo.
 */
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.PlaneAngle;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos.VeiculoGuia;

public sealed record EventoVeiculoLinhaAbCriada(IdentidadeDispositivoControlando Identidade, GeoPolyLine2D LinhaAb);

/// <summary>
/// The factory's line import always sends 0 for both indexes and passes its planning flag as
/// PlanejamentoCompleto.
/// </summary>
public sealed record EventoVeiculoLinhasGuiaCriadas(IdentidadeDispositivoControlando Identidade, IEnumerable<GeoPolyLine2D> LinhasGuia,
    int SelectedLineIndex, int ZeroLineIndex, bool PlanejamentoCompleto);

/// <summary>
/// The border as a polyline, as a polygon, or both.
/// </summary>
public sealed class EventoVeiculoBordaduraCriada
{
    /// <summary>
    /// A border given only as a line leaves Bordadura null.
    /// </summary>
    public EventoVeiculoBordaduraCriada(IdentidadeDispositivoControlando identidade, GeoPolyLine2D bordaduraLine, bool bordaduraClosed)
        : this(identidade, bordaduraLine, null, bordaduraClosed) { }

    /// <summary>
    /// A border given only as a polygon leaves BordaduraLine null.
    /// </summary>
    public EventoVeiculoBordaduraCriada(IdentidadeDispositivoControlando identidade, GeoPolygon2D bordadura, bool bordaduraClosed)
        : this(identidade, null, bordadura, bordaduraClosed) { }

    /// <summary>
    /// Both shapes may be null here, both included; the two constructors above chain to this one.
    /// </summary>
    public EventoVeiculoBordaduraCriada(IdentidadeDispositivoControlando identidade, GeoPolyLine2D? bordaduraLine, GeoPolygon2D? bordadura, bool bordaduraClosed)
    {
        Identidade = identidade;
        BordaduraLine = bordaduraLine;
        Bordadura = bordadura;
        BordaduraClosed = bordaduraClosed;
    }

    public IdentidadeDispositivoControlando Identidade { get; }
    public GeoPolyLine2D? BordaduraLine { get; }
    public GeoPolygon2D? Bordadura { get; }
    public bool BordaduraClosed { get; }
}

public sealed record EventoVeiculoLinhaSelecionadaMudada(IdentidadeDispositivoControlando Identidade, int SelectedLineIndex, int ZeroLineIndex,
    int LinhasParalelasCount, bool LinhasPatternImportadas);

public sealed record EventoVeiculoLinhasAbSalvas(IdentidadeDispositivoControlando Identidade, InformacaoCurvaAB CurvasSalvas);

/// <summary>
/// BordaduraCriada tells whether the command holds a border, not whether one was just made. The
/// factory sends false right after it clears the border.
/// </summary>
public sealed record EventoVeiculoBordaduraCriadaNaoCriada(IdentidadeDispositivoControlando Identidade, bool BordaduraCriada);

/// <summary>
/// Angle is the heading of the AB line's last segment, between 0 and 360 degrees. Position is that
/// segment's end point, and Size is the summed working width.
/// </summary>
public sealed record EventoVeiculoManobraCriada(IdentidadeDispositivoControlando Identidade, Metre Size, Position2D Position, ArcDegree Angle, bool Direita);

public sealed record EventoVeiculoPoligonosKdTree(IdentidadeDispositivoControlando Identidade, IEnumerable<GeoPolygon2D> PolygonTrajetoria);

public sealed record EventoVeiculoBandeiraCriada(IdentidadeDispositivoControlando Identidade, Position2D PosicaoBandeira);

public sealed record EventoVeiculoVelocidadeMudada(IdentidadeDispositivoControlando Identidade, KilometrePerHour Velocidade);
