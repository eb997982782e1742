/*
 * Handles the guided-vehicle create-flag command. It forwards the controlled device identity and
 * flag position to the vehicle factory service and maps the domain event it returns into
 * controller notices.
 */
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Modelo.Veiculo;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia;

internal sealed class AlterandoComandoCriarBandeira(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica)
    : CommandHandler<ComandoVeiculoCriarBandeira, Mensagens.Controladores.AvisosControlador>
{
    public async Task<Mensagens.Controladores.AvisosControlador> Handle(ComandoVeiculoCriarBandeira request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // No checks happen here. The cancellation token is passed on so the factory call can stop
        // early.
        DomainEvent ret = await veiculoFabrica.ComandoCriarBandeiraAlterado(request.IdentidadeDispositivoControlando, request.PosicaoBandeira, cancellationToken).NoSync();
            
        return AdaptadorControlador.CriarAvisosControlador(ret);
    }
}
