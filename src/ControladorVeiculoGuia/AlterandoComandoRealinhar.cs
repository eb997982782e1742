/*
 * Handles the realign command. The controlled device identity, the realignment direction and the
 * reference line are forwarded to the vehicle factory service, and the domain event it returns is
 * turned into controller notices.
 */
using System;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;
using Solribex.Maquina.Controladores.Modelo;
using Solribex.Maquina.Controladores.Modelo.Veiculo;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia;

internal sealed class AlterandoComandoRealinhar(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica)
    : CommandHandler<ComandoVeiculoRealinhar, Mensagens.Controladores.AvisosControlador>
{
    public async Task<Mensagens.Controladores.AvisosControlador> Handle(ComandoVeiculoRealinhar request,
        EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // Direction and reference line go in one call, so the factory gets the whole request at
        // once.
        DomainEvent ret = await veiculoFabrica.ComandoRealinharAlterado(request.IdentidadeDispositivoControlando, request.DirecaoDeRealinhamento, request.LinhaReferencia, cancellationToken).NoSync();

        return AdaptadorControlador.CriarAvisosControlador(ret);
    }
}
