/*
 * Declares the immutable dependency container for the vehicle controller use cases. A fixed
 * sequence of singleton registrations, passed through WithAbstractions, is given to the base
 * builder when the class is constructed. Each handler therefore has one shared instance for the
 * container's lifetime, so any state a handler keeps is shared by all requests.
 */
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia;
using Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoNenhum;
using Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoPiloto;
using AlterandoComandoVeiculoGuia = Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia.AlterandoComandoVeiculoGuia;
using AlterandoComandoVeiculoNenhum = Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoNenhum.AlterandoComandoVeiculoNenhum;
using AlterandoComandoVeiculoPiloto = Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoPiloto.AlterandoComandoVeiculoPiloto;
using ObtendoComandoVeiculoGuia = Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia.ObtendoComandoVeiculoGuia;
using ObtendoComandoVeiculoPiloto = Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoPiloto.ObtendoComandoVeiculoPiloto;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.DependencyInversion;

public sealed class ControladorCasosDeUsoVeiculo() : ImmutableContainerBuilder(GetRegistrations().WithAbstractions())
{
    /// <summary>
    /// The iterator only runs when the base builder enumerates it, and a handler not yielded here
    /// is not registered at all.
    /// </summary>
    private static IEnumerable<ContainerRegistration> GetRegistrations()
    {
        // Each controller type (Guia, Nenhum and Piloto) gets one start, one change-command and
        // one get-command handler, and a new controller type would follow the same three-entry
        // pattern.
        yield return CreateSingleton<IniciandoControladorVeiculoGuia>();
        yield return CreateSingleton<IniciandoControladorVeiculoNenhum>();
        yield return CreateSingleton<IniciandoControladorVeiculoPiloto>();

        yield return CreateSingleton<AlterandoComandoVeiculoGuia>();
        yield return CreateSingleton<AlterandoComandoVeiculoNenhum>();
        yield return CreateSingleton<AlterandoComandoVeiculoPiloto>();

        yield return CreateSingleton<ObtendoComandoVeiculoGuia>();
        yield return CreateSingleton<ObtendoComandoVeiculoNenhum>();
        yield return CreateSingleton<ObtendoComandoVeiculoPiloto>();

        // These command handlers are registered without a per-controller-type grouping.
        yield return CreateSingleton<AlterandoComandoCriarBordadura>();
        yield return CreateSingleton<AlterandoComandoCriarBandeira>();
        yield return CreateSingleton<AlterandoComandoCriarLinhaAb>();
        yield return CreateSingleton<AlterandoComandoRealinhar>();
        yield return CreateSingleton<AlterandoComandoImportarLinhas>();
        yield return CreateSingleton<AlterandoComandoManobra>();
        yield return CreateSingleton<AlterandoComandoMostrarUltimaBandeira>();
        yield return CreateSingleton<AlterandoComandoVeiculoApagarLinhaGuardada>();
        yield return CreateSingleton<AlterandoComandoIniciarBordadura>();
        yield return CreateSingleton<AlterandoComandoVeiculoTrocarBuffer>();
        
        yield return CreateSingleton<AlterandoComandoVeiculoComandoMaquinaDeEstados>();
        // The domain-event sending service is registered as a singleton alongside the handlers.
        yield return CreateSingleton<ServicoEnvioEventosDominioControladorVeiculo>();
    }
}
