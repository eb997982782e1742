/*
 * Handles the import-lines command. The controlled device identity, the guide lines and the
 * SalvarInfoPlanejamento setting pass to the vehicle factory service, and the domain event it
 * returns is mapped into controller notices for the sender.
 */
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Modelo.Veiculo;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia;

internal sealed class AlterandoComandoImportarLinhas(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica)
    : CommandHandler<ComandoVeiculoImportarLinhas, Mensagens.Controladores.AvisosControlador>
{
    public async Task<Mensagens.Controladores.AvisosControlador> Handle(ComandoVeiculoImportarLinhas request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // SalvarInfoPlanejamento travels in the same call as the lines, so both reach the factory
        // together.
        DomainEvent ret = await veiculoFabrica.ComandoVeiculoImportarLinhasAlterado(request.IdentidadeDispositivoControlando, request.LinhasGuia, request.SalvarInfoPlanejamento, cancellationToken).NoSync();
            
        return AdaptadorControlador.CriarAvisosControlador(ret);
    }
}
