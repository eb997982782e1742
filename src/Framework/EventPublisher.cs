using Microsoft.Extensions.DependencyInjection;

namespace Solribex.Framework.Aplicacao.Messaging;

/// <summary>
/// Records the events a command handler publishes; the bus hands them to their subscribers once the handler is done.
/// </summary>
public sealed class EventPublisher
{
    private readonly List<Func<IServiceProvider, CancellationToken, Task>> entregas = [];

    public void Publish<TEvent>(TEvent evento)
    {
        entregas.Add(async (provider, cancellationToken) =>
        {
            foreach (var handler in provider.GetServices<EventHandler<TEvent>>())
                await handler.Handle(evento, cancellationToken).NoSync();
        });
    }

    internal async Task Entregar(IServiceProvider provider, CancellationToken cancellationToken)
    {
        foreach (var entrega in entregas)
            await entrega(provider, cancellationToken).NoSync();
    }
}
