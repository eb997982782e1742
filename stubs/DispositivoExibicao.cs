// Stand-in for the controlled device that shows the vehicle events: it keeps, per device and in order,
// every event the use cases publish to it over the bus.
using System.Collections.Concurrent;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Modelo.PublicarMensagens;

namespace Solribex.Stubs;

public sealed class DispositivoExibicao : CommandHandler<PublicarEventosDispositivoControlando, AvisosPublicacaoEventos>
{
    private readonly ConcurrentDictionary<IdentidadeDispositivo, List<object>> eventos = new();

    public Task<AvisosPublicacaoEventos> Handle(PublicarEventosDispositivoControlando request, EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        var recebidos = eventos.GetOrAdd(request.IdentidadeDispositivo, _ => []);
        lock (recebidos) recebidos.Add(request.Evento);
        return Task.FromResult(AvisosPublicacaoEventos.Publicado);
    }

    public IReadOnlyList<object> Eventos(IdentidadeDispositivo dispositivo)
    {
        var recebidos = eventos.GetOrAdd(dispositivo, _ => []);
        lock (recebidos) return recebidos.ToList();
    }
}
