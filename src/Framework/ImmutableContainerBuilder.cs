using Microsoft.Extensions.DependencyInjection;
using Solribex.Framework.Aplicacao.Messaging;

namespace Solribex.Framework.Infraestrutura.DependencyInversion;

/// <summary>
/// An implementation type and the service types it answers for, as one singleton.
/// </summary>
public sealed record ContainerRegistration(Type ImplementationType, IReadOnlyList<Type> ServiceTypes);

/// <summary>
/// A fixed list of registrations; <see cref="Build"/> composes the container from several builders.
/// </summary>
public abstract class ImmutableContainerBuilder(IEnumerable<ContainerRegistration> registrations)
{
    public IReadOnlyList<ContainerRegistration> Registrations { get; } = registrations.ToList();

    protected static ContainerRegistration CreateSingleton<T>() => new(typeof(T), [typeof(T)]);

    public static IServiceProvider Build(params ImmutableContainerBuilder[] builders)
    {
        var services = new ServiceCollection();
        services.AddSingleton<Bus>();
        foreach (var registration in builders.SelectMany(builder => builder.Registrations))
        {
            services.AddSingleton(registration.ImplementationType);
            foreach (var serviceType in registration.ServiceTypes.Where(type => type != registration.ImplementationType))
                services.AddSingleton(serviceType, provider => provider.GetRequiredService(registration.ImplementationType));
        }
        return services.BuildServiceProvider();
    }
}
