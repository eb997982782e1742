/*
 * Widens each container registration so that its implementation also answers for its interfaces
 * and base classes.
 */
using Solribex.Framework.Infraestrutura.DependencyInversion;

namespace Solribex.Infraestrutura.Dependency;

public static class ContainerRegistrationExtensions
{
    /// <summary>
    /// Each implementation also answers for every interface it implements and every base class but object.
    /// </summary>
    public static IEnumerable<ContainerRegistration> WithAbstractions(this IEnumerable<ContainerRegistration> registrations)
    {
        // For example, class Y : X, IZ registered as [Y] becomes [Y, IZ, X]; Distinct drops any
        // type that is already listed.
        return registrations.Select(registration => registration with
        {
            ServiceTypes = registration.ServiceTypes
                .Concat(registration.ImplementationType.GetInterfaces())
                .Concat(BaseTypes(registration.ImplementationType))
                .Distinct().ToList()
        });
    }

    private static IEnumerable<Type> BaseTypes(Type type)
    {
        // The walk stops before object, so object is never added as a service type.
        for (var baseType = type.BaseType; baseType is not null && baseType != typeof(object); baseType = baseType.BaseType)
            yield return baseType;
    }
}
