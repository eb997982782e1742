// Stand-in for the position-sensor devices of the machine's microcontrollers: it keeps the plain and precise
// sensors added here, per microcontroller, and answers the sensor requests the vehicle use cases send over the bus.
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;

namespace Solribex.Stubs;

public sealed class DispositivoSensoresPosicao :
    QueryHandler<ObterSensorPosicao, Result<SensorPosicao, AvisosSensorPosicao>>,
    QueryHandler<ObterTodosSensoresPosicao, Result<SensorPosicao[], AvisosSensorPosicao>>,
    CommandHandler<ConfigurarSensorPosicao, AvisosSensorPosicao>,
    QueryHandler<ObterSensorPosicaoPreciso, Result<SensorPosicaoPreciso, AvisosSensorPosicaoPreciso>>,
    QueryHandler<ObterTodosSensoresPosicaoPreciso, Result<SensorPosicaoPreciso[], AvisosSensorPosicaoPreciso>>,
    CommandHandler<ConfigurarSensorPosicaoPreciso, AvisosSensorPosicaoPreciso>
{
    private readonly Sensores<SensorPosicao> simples = new(sensor => sensor.Identidade);
    private readonly Sensores<SensorPosicaoPreciso> precisos = new(sensor => sensor.Identidade);

    public void AdicionarSensor(IdentidadeMicrocontrolador microcontrolador, SensorPosicao sensor) => simples.Adicionar(microcontrolador, sensor);

    public void AdicionarSensorPreciso(IdentidadeMicrocontrolador microcontrolador, SensorPosicaoPreciso sensor) => precisos.Adicionar(microcontrolador, sensor);

    public Task<Result<SensorPosicao, AvisosSensorPosicao>> Handle(ObterSensorPosicao request, CancellationToken cancellationToken)
    {
        var sensor = simples.Obter(request.IdentidadeComponente);
        return Task.FromResult<Result<SensorPosicao, AvisosSensorPosicao>>(sensor is null ? AvisosSensorPosicao.SensorNaoEncontrado : sensor);
    }

    public Task<Result<SensorPosicao[], AvisosSensorPosicao>> Handle(ObterTodosSensoresPosicao request, CancellationToken cancellationToken)
    {
        return Task.FromResult<Result<SensorPosicao[], AvisosSensorPosicao>>(simples.Todos(request.IdentidadeMicrocontrolador));
    }

    public Task<AvisosSensorPosicao> Handle(ConfigurarSensorPosicao request, EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        var configurado = simples.Alterar(request.IdentidadeComponente, sensor => sensor with { Configuracao = request.Configuracao });
        return Task.FromResult(configurado ? AvisosSensorPosicao.Configurado : AvisosSensorPosicao.SensorNaoEncontrado);
    }

    public Task<Result<SensorPosicaoPreciso, AvisosSensorPosicaoPreciso>> Handle(ObterSensorPosicaoPreciso request, CancellationToken cancellationToken)
    {
        var sensor = precisos.Obter(request.IdentidadeComponente);
        return Task.FromResult<Result<SensorPosicaoPreciso, AvisosSensorPosicaoPreciso>>(sensor is null ? AvisosSensorPosicaoPreciso.SensorNaoEncontrado : sensor);
    }

    public Task<Result<SensorPosicaoPreciso[], AvisosSensorPosicaoPreciso>> Handle(ObterTodosSensoresPosicaoPreciso request, CancellationToken cancellationToken)
    {
        return Task.FromResult<Result<SensorPosicaoPreciso[], AvisosSensorPosicaoPreciso>>(precisos.Todos(request.IdentidadeMicrocontrolador));
    }

    public Task<AvisosSensorPosicaoPreciso> Handle(ConfigurarSensorPosicaoPreciso request, EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        var configurado = precisos.Alterar(request.IdentidadeComponente, sensor => sensor with { Configuracao = request.Configuracao });
        return Task.FromResult(configurado ? AvisosSensorPosicaoPreciso.Configurado : AvisosSensorPosicaoPreciso.SensorNaoEncontrado);
    }

    /// <summary>
    /// The sensors of one kind, in the order they were added, each with its microcontroller.
    /// </summary>
    private sealed class Sensores<TSensor>(Func<TSensor, IdentidadeComponente> identidade) where TSensor : class
    {
        private readonly List<(IdentidadeMicrocontrolador Microcontrolador, TSensor Sensor)> sensores = [];

        public void Adicionar(IdentidadeMicrocontrolador microcontrolador, TSensor sensor)
        {
            lock (sensores) sensores.Add((microcontrolador, sensor));
        }

        public TSensor? Obter(IdentidadeComponente componente)
        {
            lock (sensores) return sensores.Select(entrada => entrada.Sensor).FirstOrDefault(sensor => identidade(sensor) == componente);
        }

        /// <summary>
        /// With no microcontroller, the sensors of every microcontroller.
        /// </summary>
        public TSensor[] Todos(IdentidadeMicrocontrolador? microcontrolador)
        {
            lock (sensores)
                return sensores.Where(entrada => microcontrolador is null || entrada.Microcontrolador == microcontrolador)
                    .Select(entrada => entrada.Sensor).ToArray();
        }

        public bool Alterar(IdentidadeComponente componente, Func<TSensor, TSensor> alteracao)
        {
            lock (sensores)
            {
                var indice = sensores.FindIndex(entrada => identidade(entrada.Sensor) == componente);
                if (indice < 0)
                    return false;
                sensores[indice] = (sensores[indice].Microcontrolador, alteracao(sensores[indice].Sensor));
                return true;
            }
        }
    }
}
