/*
 * Handles the create-AB-line command. It sends the controlled device identity and the AB line from
 * the request to the vehicle factory service, then converts the returned domain event into
 * controller notices.
 */
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Modelo.Veiculo;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia;

internal sealed class AlterandoComandoCriarLinhaAb(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica)
    : CommandHandler<ComandoVeiculoCriarLinhaAb, Mensagens.Controladores.AvisosControlador>
{
   
    public async Task<Mensagens.Controladores.AvisosControlador> Handle(ComandoVeiculoCriarLinhaAb request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        DomainEvent ret = await veiculoFabrica.ComandoCriarLinhaAbAlterado(request.IdentidadeDispositivoControlando, request.LinhaAb, cancellationToken).NoSync();
            
        // The reply is built only from the event the factory returned, through
        // AdaptadorControlador.
        return AdaptadorControlador.CriarAvisosControlador(ret);
    }
}
