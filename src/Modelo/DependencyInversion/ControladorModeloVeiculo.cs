/*
 * Registers the vehicle controller model in an ImmutableContainerBuilder: the controllers' store,
 * the generic controller service and the vehicle factory, all closed over the vehicle's type
 * arguments. The service and the factory both take the repository in their constructors. Through
 * that shared store, the factory's commands find the controllers the service started.
 */
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Controladores.Modelo.Veiculo;

namespace Solribex.Maquina.Controladores.Modelo.DependencyInversion;

/// <summary>
/// The vehicle controller model: the controllers' store, their service and the vehicle factory.
/// </summary>
public sealed class ControladorModeloVeiculo() : ImmutableContainerBuilder(GetRegistrations().WithAbstractions())
{
    private static IEnumerable<ContainerRegistration> GetRegistrations()
    {
        // The type arguments must match those of the service registration exactly. Otherwise the
        // service would depend on a different closed repository type than the one registered here.
        yield return CreateSingleton<RepositorioControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo>>();
        yield return CreateSingleton<ServicoControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo>>();
        yield return CreateSingleton<ServicoControladorEspecificoVeiculoFabrica>();
    }
}
