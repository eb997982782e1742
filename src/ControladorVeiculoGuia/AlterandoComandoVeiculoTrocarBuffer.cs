/*
 * Handles the buffer border swap command for a vehicle. It passes the controlled-device identity
 * and the right-buffer value to the vehicle-specific service factory and maps its result to a
 * controller notice.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Modelo.Veiculo;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia
{
    internal sealed class AlterandoComandoVeiculoTrocarBuffer(ServicoControladorEspecificoVeiculoFabrica veiculoFabrica) : CommandHandler<ComandoVeiculoTrocarBordaduraBuffer, AvisosControlador>
    {
        public async Task<AvisosControlador> Handle(ComandoVeiculoTrocarBordaduraBuffer request, EventPublisher eventPublisher, CancellationToken cancellationToken)
        {
            // No controller lookup and no event publishing happen here, so the returned notice
            // depends only on this call's result.
            var ret = await veiculoFabrica.ComandoVeiculoTrocarBufferAlterado(request.IdentidadeDispositivoControlando, request.DireitaBuffer, cancellationToken).NoSync();
            return AdaptadorControlador.CriarAvisosControlador(ret);
        }
    }
}
