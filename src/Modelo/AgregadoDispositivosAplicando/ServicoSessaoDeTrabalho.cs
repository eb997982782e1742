using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;

namespace Solribex.Maquina.Controladores.Modelo.AgregadoDispositivosAplicando;

public static class ServicoSessaoDeTrabalho
{
    /// <summary>
    /// Asks the registry over the bus which microcontroller the electronics unit belongs to.
    /// </summary>
    public static Task<IdentidadeMicrocontrolador> ObterMicrocontrolador(Bus bus, IdentidadeDispositivo solicitante,
        IdentidadeEletronica identidadeEletronica, CancellationToken cancellationToken)
    {
        return bus.Send(new ObterMicrocontrolador(solicitante, identidadeEletronica), cancellationToken);
    }
}
