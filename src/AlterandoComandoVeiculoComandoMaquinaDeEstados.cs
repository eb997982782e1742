/*
 * Handles the command that changes a guided vehicle's state-machine command. It passes the device
 * identity and the new state-machine command to the vehicle factory service, awaits the event the
 * factory returns, and maps that event to the controller notices returned to the caller.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Modelo.Veiculo;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo
{
    public class AlterandoComandoVeiculoComandoMaquinaDeEstados : CommandHandler<ComandoVeiculoGuiaComandoMaquinaDeEstados, AvisosControlador>
    {
		private readonly ServicoControladorEspecificoVeiculoFabrica veiculoFabrica;
		public AlterandoComandoVeiculoComandoMaquinaDeEstados(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica)
		{
			this.veiculoFabrica = veiculoFabrica;
		}
		public async Task<AvisosControlador> Handle(ComandoVeiculoGuiaComandoMaquinaDeEstados request, EventPublisher eventPublisher, CancellationToken cancellationToken)
        {
            // The token is forwarded unchanged, and an exception from the factory leaves Handle
            // without producing notices.
            var evento = await veiculoFabrica.ComandoVeiculoComandoMaquinaDeEstadosAlterado(request.IdentidadeDispositivoControlando, 
                                                                      request.ComandoMaquinaDeEstados, cancellationToken).NoSync();
            return evento.CriarAvisosControlador();
        }
    }
}
