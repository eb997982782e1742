// Registers the stand-ins of this folder: the registration server, the position sensors and the device that shows the events.
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Infraestrutura.Dependency;

namespace Solribex.Stubs;

public sealed class ControladorStubs() : ImmutableContainerBuilder(GetRegistrations().WithAbstractions())
{
    private static IEnumerable<ContainerRegistration> GetRegistrations()
    {
        yield return CreateSingleton<ServidorCadastro>();
        yield return CreateSingleton<DispositivoSensoresPosicao>();
        yield return CreateSingleton<DispositivoExibicao>();
    }
}
