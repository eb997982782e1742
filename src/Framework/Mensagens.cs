using System.Runtime.CompilerServices;

namespace Solribex.Framework.Aplicacao.Messaging;

/// <summary>
/// A message sent on the bus; its response type lets <see cref="Bus.Send{TResponse}"/> infer what comes back.
/// </summary>
public abstract record Request<TResponse>;

public abstract record Command<TResponse> : Request<TResponse>;

public abstract record Query<TResponse> : Request<TResponse>;

public interface CommandHandler<TRequest, TResponse>
{
    Task<TResponse> Handle(TRequest request, EventPublisher eventPublisher, CancellationToken cancellationToken);
}

public interface QueryHandler<TRequest, TResponse>
{
    Task<TResponse> Handle(TRequest request, CancellationToken cancellationToken);
}

/// <summary>
/// A subscriber of the events that command handlers publish.
/// </summary>
public interface EventHandler<TEvent>
{
    Task Handle(TEvent evento, CancellationToken cancellationToken);
}

public static class TaskNoSyncExtensions
{
    public static ConfiguredTaskAwaitable NoSync(this Task task) => task.ConfigureAwait(false);

    public static ConfiguredTaskAwaitable<T> NoSync<T>(this Task<T> task) => task.ConfigureAwait(false);
}
