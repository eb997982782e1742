/*
 * Dispatches each request to a handler found by reflection from the request's runtime type.
 * Commands also get a fresh EventPublisher, and the events they record are delivered only after
 * the handler has finished.
 */
using System.Reflection;

namespace Solribex.Framework.Aplicacao.Messaging;

/// <summary>
/// Sends a request to the one handler registered for its runtime type, then delivers the events that handler published.
/// </summary>
public sealed class Bus(IServiceProvider provider)
{
    public async Task<TResponse> Send<TResponse>(Request<TResponse> request, CancellationToken cancellationToken)
    {
        // Only a Command<TResponse> counts as a command; any other request is looked up as a
        // query.
        var comando = request is Command<TResponse>;
        // For example, IniciarControlador<AvisosVeiculoGuia> resolves
        // CommandHandler<IniciarControlador<AvisosVeiculoGuia>, AvisosVeiculoGuia>.
        var tipoHandler = (comando ? typeof(CommandHandler<,>) : typeof(QueryHandler<,>))
            .MakeGenericType(request.GetType(), typeof(TResponse));
        var handler = provider.GetService(tipoHandler)
            ?? throw new InvalidOperationException($"No handler registered for {request.GetType()}.");
        var eventPublisher = new EventPublisher();
        object?[] argumentos = comando ? [request, eventPublisher, cancellationToken] : [request, cancellationToken];
        // DoNotWrapExceptions lets a handler's exception surface as-is instead of as a
        // TargetInvocationException.
        var resposta = await ((Task<TResponse>)tipoHandler.GetMethod("Handle")!
            .Invoke(handler, BindingFlags.DoNotWrapExceptions, null, argumentos, null)!).NoSync();
        // If the handler throws, nothing is delivered; if a subscriber throws, the response is
        // lost.
        await eventPublisher.Entregar(provider, cancellationToken).NoSync();
        return resposta;
    }
}
