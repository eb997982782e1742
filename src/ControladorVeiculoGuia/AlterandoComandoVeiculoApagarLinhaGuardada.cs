/*
 * Handles the command that deletes a saved guide line. The controlled device identity and the line
 * name go to the vehicle factory service, and the domain event it returns is mapped into
 * controller notices for the sender.
 */
using System;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;
using Solribex.Maquina.Controladores.Modelo;
using Solribex.Maquina.Controladores.Modelo.Veiculo;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia;

internal sealed class AlterandoComandoVeiculoApagarLinhaGuardada(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica)
    : CommandHandler<ComandoVeiculoApagarLinhaGuardada, Mensagens.Controladores.AvisosControlador>
{
    public async Task<Mensagens.Controladores.AvisosControlador> Handle(ComandoVeiculoApagarLinhaGuardada request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // The line is identified only by NomeDaLinha, and the handler does not check that the name
        // exists.
        DomainEvent ret = await veiculoFabrica.ComandoVeiculoApagarLinhaGuardadaAlterado(request.IdentidadeDispositivoControlando, request.NomeDaLinha, cancellationToken).NoSync();

        return AdaptadorControlador.CriarAvisosControlador(ret);
    }
}
