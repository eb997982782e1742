/*
 * Handles the manoeuvre command. The controlled device identity and the Direita value from the
 * request go to the vehicle factory service, and the domain event it returns is mapped into
 * controller notices.
 */
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Modelo.Veiculo;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia;

internal sealed class AlterandoComandoManobra(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica)
    : CommandHandler<ComandoVeiculoManobra, Mensagens.Controladores.AvisosControlador>
{
    public async Task<Mensagens.Controladores.AvisosControlador> Handle(ComandoVeiculoManobra request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // Direita is forwarded as given, so the handler does not decide the side itself.
        DomainEvent ret = await veiculoFabrica.ComandoManobraAlterado(request.IdentidadeDispositivoControlando, request.Direita, cancellationToken).NoSync();
            
        return AdaptadorControlador.CriarAvisosControlador(ret);
    }
}
