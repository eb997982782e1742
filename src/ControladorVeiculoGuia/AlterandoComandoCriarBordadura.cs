/*
 * Handles the create-border command. The controlled device identity, the Criando and Pausar values
 * and the border data go unchanged to the vehicle factory service, and the domain event it returns
 * becomes the controller notices sent back.
 */
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Modelo.Veiculo;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia;

internal sealed class AlterandoComandoCriarBordadura(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica)
    : CommandHandler<ComandoVeiculoCriarBordadura, Mensagens.Controladores.AvisosControlador>
{
    public async Task<Mensagens.Controladores.AvisosControlador> Handle(ComandoVeiculoCriarBordadura request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // The request fields are passed as they arrive, with no defaults or checks applied here.
        DomainEvent ret = await veiculoFabrica.ComandoCriarBordaduraAlterado(request.IdentidadeDispositivoControlando, request.Criando, request.Pausar, request.Bordadura, cancellationToken).NoSync();
            
        return AdaptadorControlador.CriarAvisosControlador(ret);
    }
}
