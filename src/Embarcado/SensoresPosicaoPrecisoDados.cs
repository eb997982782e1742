using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;

public sealed record SensorPosicaoPreciso(IdentidadeComponente Identidade, ConfiguracaoSensorPosicaoPreciso Configuracao);

/// <summary>
/// Deslocamento is the offset, in metres, the sensor applies to the positions it reports.
/// </summary>
public sealed record ConfiguracaoSensorPosicaoPreciso(int Tipo, double Frequencia, PositionUtm2D Deslocamento,
    double FilterF, double FilterK, double VelocidadeMinima);
