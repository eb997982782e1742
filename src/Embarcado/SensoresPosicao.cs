/*
 * Defines the bus messages for position sensors: one query reads a sensor by component, another
 * lists sensors, and a command replaces a sensor's configuration. All of them report through the
 * AvisosSensorPosicao warnings.
 */
using Ardalis.SmartEnum;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao;

/// <summary>
/// IncluirEstado and IncluirDiagnostico default to false; the reply is the sensor or a warning.
/// </summary>
public sealed record ObterSensorPosicao(IdentidadeDispositivo Solicitante, IdentidadeComponente IdentidadeComponente,
    bool IncluirEstado = false, bool IncluirDiagnostico = false) : Query<Result<SensorPosicao, AvisosSensorPosicao>>;

/// <summary>
/// With no microcontroller, the sensors of every microcontroller are listed.
/// </summary>
public sealed record ObterTodosSensoresPosicao(IdentidadeDispositivo Solicitante, IdentidadeMicrocontrolador? IdentidadeMicrocontrolador)
    : Query<Result<SensorPosicao[], AvisosSensorPosicao>>;

/// <summary>
/// As a command, it gets an EventPublisher from the bus, and its only reply is a warning.
/// </summary>
public sealed record ConfigurarSensorPosicao(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeComponente IdentidadeComponente,
    ConfiguracaoSensorPosicao Configuracao) : Command<AvisosSensorPosicao>;

/// <summary>
/// Name and value are the same string, so lookups by name and by value agree.
/// </summary>
public sealed class AvisosSensorPosicao : SmartEnum<AvisosSensorPosicao, string>
{
    public static readonly AvisosSensorPosicao SensorNaoEncontrado = new(nameof(SensorNaoEncontrado));
    public static readonly AvisosSensorPosicao Configurado = new(nameof(Configurado));

    private AvisosSensorPosicao(string nome) : base(nome, nome) { }
}
