/*
 * Defines the commands a device's guide controller takes. Each one is addressed by an
 * IdentidadeDispositivoControlando key, built from the device, the vehicle application type and
 * the controller byte. Each is answered with an AvisosControlador warning. Because they are
 * commands, the bus gives each handler an EventPublisher, so any events they publish are delivered
 * after the handler returns.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Modelo;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;

/// <summary>
/// The line is a named polyline; the example sends two points 100 m apart.
/// </summary>
public sealed record ComandoVeiculoCriarLinhaAb(IdentidadeDispositivoControlando IdentidadeDispositivoControlando, GeoPolyLine2D LinhaAb)
    : Command<AvisosControlador>;

/// <summary>
/// LinhasGuia keeps the caller's sequence as given, not a copy.
/// </summary>
public sealed record ComandoVeiculoImportarLinhas(IdentidadeDispositivoControlando IdentidadeDispositivoControlando,
    IEnumerable<GeoPolyLine2D> LinhasGuia, bool SalvarInfoPlanejamento) : Command<AvisosControlador>;

/// <summary>
/// Criando is true while the border is still being drawn; Pausar only asks whether a border exists.
/// </summary>
public sealed record ComandoVeiculoCriarBordadura(IdentidadeDispositivoControlando IdentidadeDispositivoControlando,
    bool Criando, bool Pausar, GeoPolygon2D Bordadura) : Command<AvisosControlador>;

/// <summary>
/// The offset is a Metre value.
/// </summary>
public sealed record ComandoVeiculoIniciarBordadura(IdentidadeDispositivoControlando IdentidadeDispositivoControlando, Metre DeslocamentoBoradura)
    : Command<AvisosControlador>;

public sealed record ComandoVeiculoTrocarBordaduraBuffer(IdentidadeDispositivoControlando IdentidadeDispositivoControlando, bool DireitaBuffer)
    : Command<AvisosControlador>;

/// <summary>
/// The position is a Position2D: metres on the field plane, with Y pointing north.
/// </summary>
public sealed record ComandoVeiculoCriarBandeira(IdentidadeDispositivoControlando IdentidadeDispositivoControlando, Position2D PosicaoBandeira)
    : Command<AvisosControlador>;

/// <summary>
/// Carries a Position2D in the same plane and units as ComandoVeiculoCriarBandeira.
/// </summary>
public sealed record ComandoVeiculoMostrarUltimaBandeira(IdentidadeDispositivoControlando IdentidadeDispositivoControlando, Position2D PosicaoBandeira)
    : Command<AvisosControlador>;

public sealed record ComandoVeiculoManobra(IdentidadeDispositivoControlando IdentidadeDispositivoControlando, bool Direita)
    : Command<AvisosControlador>;

/// <summary>
/// Carries a GeoPolyLine2D as the reference line, together with a DirecaoDeRealinhamento.
/// </summary>
public sealed record ComandoVeiculoRealinhar(IdentidadeDispositivoControlando IdentidadeDispositivoControlando,
    DirecaoDeRealinhamento DirecaoDeRealinhamento, GeoPolyLine2D LinhaReferencia) : Command<AvisosControlador>;

/// <summary>
/// The line to delete is given by a plain name string.
/// </summary>
public sealed record ComandoVeiculoApagarLinhaGuardada(IdentidadeDispositivoControlando IdentidadeDispositivoControlando, string NomeDaLinha)
    : Command<AvisosControlador>;
