/*
 * Defines the bus messages for precise position sensors, matching the plain position-sensor set:
 * read one sensor by component, list sensors for one or all microcontrollers, and configure one.
 * Replies are AvisosSensorPosicaoPreciso warnings, alone or in place of the sensor value.
 */
using Ardalis.SmartEnum;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso;

/// <summary>
/// Both inclusion flags default to false; the reply is a Result holding either the sensor or a
/// warning.
/// </summary>
public sealed record ObterSensorPosicaoPreciso(IdentidadeDispositivo Solicitante, IdentidadeComponente IdentidadeComponente,
    bool IncluirEstado = false, bool IncluirDiagnostico = false) : Query<Result<SensorPosicaoPreciso, AvisosSensorPosicaoPreciso>>;

/// <summary>
/// With no microcontroller, the sensors of every microcontroller are listed.
/// </summary>
public sealed record ObterTodosSensoresPosicaoPreciso(IdentidadeDispositivo Solicitante, IdentidadeMicrocontrolador? IdentidadeMicrocontrolador)
    : Query<Result<SensorPosicaoPreciso[], AvisosSensorPosicaoPreciso>>;

/// <summary>
/// The bus treats this as a command: its handler receives an EventPublisher and replies with a
/// warning only.
/// </summary>
public sealed record ConfigurarSensorPosicaoPreciso(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeComponente IdentidadeComponente,
    ConfiguracaoSensorPosicaoPreciso Configuracao) : Command<AvisosSensorPosicaoPreciso>;

/// <summary>
/// The name doubles as the value, so lookups by name or by value give the same warning.
/// </summary>
public sealed class AvisosSensorPosicaoPreciso : SmartEnum<AvisosSensorPosicaoPreciso, string>
{
    public static readonly AvisosSensorPosicaoPreciso SensorNaoEncontrado = new(nameof(SensorNaoEncontrado));
    public static readonly AvisosSensorPosicaoPreciso Configurado = new(nameof(Configurado));

    private AvisosSensorPosicaoPreciso(string nome) : base(nome, nome) { }
}
