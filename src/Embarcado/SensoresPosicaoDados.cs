using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;

public sealed record SensorPosicao(IdentidadeComponente Identidade, ConfiguracaoSensorPosicao Configuracao);

/// <summary>
/// Deslocamento is the offset, in metres, the sensor applies to the positions it reports.
/// </summary>
public sealed record ConfiguracaoSensorPosicao(int Tipo, double Frequencia, PositionUtm2D Deslocamento,
    double FilterF, double FilterK, double VelocidadeMinima);
