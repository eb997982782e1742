/*
 * Handles the show-last-flag command. It passes the controlled device identity and the flag
 * position to the vehicle factory service and turns the returned domain event into controller
 * notices for the sender.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;
using Solribex.Maquina.Controladores.Modelo.Veiculo;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia;

internal sealed class AlterandoComandoMostrarUltimaBandeira(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica)
    : CommandHandler<ComandoVeiculoMostrarUltimaBandeira, Mensagens.Controladores.AvisosControlador>
{
    public async Task<Mensagens.Controladores.AvisosControlador> Handle(ComandoVeiculoMostrarUltimaBandeira request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // Like the create-flag handler, this forwards PosicaoBandeira, but it calls
        // ComandoMostrarUltimaBandeiraAlterado instead.
        DomainEvent ret = await veiculoFabrica.ComandoMostrarUltimaBandeiraAlterado(request.IdentidadeDispositivoControlando, request.PosicaoBandeira, cancellationToken).NoSync();
            
        return AdaptadorControlador.CriarAvisosControlador(ret);
    }

}
