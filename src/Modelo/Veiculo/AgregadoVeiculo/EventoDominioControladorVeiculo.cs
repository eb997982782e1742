/*
 * Declares the guidance notifications of a controlled device. Each vehicle event record has a
 * method here taking its fields as parameters, plus a CancellationToken.
 * ServicoControladorEspecificoVeiculoFabrica awaits these calls inside its changes, one after
 * another, before the changed controller is stored again.
 */
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.PlaneAngle;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Modelo.Veiculo.AgregadoVeiculo;

/// <summary>
/// Where the vehicle model sends the guidance events of a controlled device.
/// </summary>
public interface EventoDominioControladorVeiculo
{
    Task LinhaAbCriada(IdentidadeDispositivoControlando identidade, GeoPolyLine2D linhaAb, CancellationToken cancellationToken);

    /// <summary>
    /// The factory's line import passes 0 for both indexes and its planning flag as
    /// planejamentoCompleto.
    /// </summary>
    Task LinhasGuiaCriadas(IdentidadeDispositivoControlando identidade, IEnumerable<GeoPolyLine2D> linhasGuia, int selectedLineIndex, int zeroLineIndex, bool planejamentoCompleto, CancellationToken cancellationToken);

    /// <summary>
    /// The three BordaduraCriada overloads match the three constructors of
    /// EventoVeiculoBordaduraCriada: line only, polygon only, or both. The factory calls the
    /// polygon form.
    /// </summary>
    Task BordaduraCriada(IdentidadeDispositivoControlando identidade, GeoPolyLine2D bordaduraLine, bool bordaduraClosed, CancellationToken cancellationToken);

    Task BordaduraCriada(IdentidadeDispositivoControlando identidade, GeoPolygon2D bordadura, bool bordaduraClosed, CancellationToken cancellationToken);

    Task BordaduraCriada(IdentidadeDispositivoControlando identidade, GeoPolyLine2D bordaduraLine, GeoPolygon2D bordadura, bool bordaduraClosed, CancellationToken cancellationToken);

    Task LinhaSelecionadaMudada(IdentidadeDispositivoControlando identidade, int selectedLineIndex, int zeroLineIndex, int linhasParalelasCount, bool linhasPatternImportadas, CancellationToken cancellationToken);

    /// <summary>
    /// Receives the whole list of saved lines on each call, not only the line that changed.
    /// </summary>
    Task LinhasAbSalvas(IdentidadeDispositivoControlando identidade, InformacaoCurvaAB curvasSalvas, CancellationToken cancellationToken);

    /// <summary>
    /// The factory sends false when a border is started, and sends whether a border exists when
    /// border creation is paused.
    /// </summary>
    Task BordaduraCriadaNaoCriada(IdentidadeDispositivoControlando identidade, bool bordaduraCriada, CancellationToken cancellationToken);

    /// <summary>
    /// The factory passes the summed width as size and the AB line's last point as position. The
    /// angle is the heading of the line's last segment, between 0 and 360 degrees.
    /// </summary>
    Task ManobraCriada(IdentidadeDispositivoControlando identidade, Metre size, Position2D position, ArcDegree angle, bool direita, CancellationToken cancellationToken);

    Task PoligonosKdTreeMudado(IdentidadeDispositivoControlando identidade, IEnumerable<GeoPolygon2D> polygonTrajetoria, CancellationToken cancellationToken);

    Task MarcarA(IdentidadeDispositivoControlando identidade, Position2D pontoA, CancellationToken cancellationToken);

    Task MarcarB(IdentidadeDispositivoControlando identidade, Position2D pontoB, CancellationToken cancellationToken);

    /// <summary>
    /// Used both for a newly created flag and when the last flag is shown again.
    /// </summary>
    Task BandeiraCriada(IdentidadeDispositivoControlando identidade, Position2D posicaoBandeira, CancellationToken cancellationToken);

    Task VelocidadeMudada(IdentidadeDispositivoControlando identidade, KilometrePerHour velocidade, CancellationToken cancellationToken);
}
