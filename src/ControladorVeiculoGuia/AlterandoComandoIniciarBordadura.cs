/*
 * Handles the start-border command. It forwards the controlled device identity and the border
 * offset from the request to the vehicle factory service, then converts the resulting domain event
 * into controller notices.
 */
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Modelo.Veiculo;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia;

internal sealed class AlterandoComandoIniciarBordadura(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica)
    : CommandHandler<ComandoVeiculoIniciarBordadura, Mensagens.Controladores.AvisosControlador>
{
    public async Task<Mensagens.Controladores.AvisosControlador> Handle(ComandoVeiculoIniciarBordadura request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // The offset is passed on unchanged, and this handler does no validation of it.
        DomainEvent ret = await veiculoFabrica.ComandoVeiculoIniciarBordaduraAlterado(request.IdentidadeDispositivoControlando, request.DeslocamentoBoradura, cancellationToken).NoSync();
            
        return AdaptadorControlador.CriarAvisosControlador(ret);
    }
}
