/*
 * Handles a request to change the command of a vehicle controller of type Guia. It builds the
 * controlled-device identity from the request's device and the fixed Guia type, then restores the
 * controller from the repository. It converts the request's command to the general vehicle command
 * model and applies it through the controller service. On a correct change it publishes a change
 * event, and in every case it returns the result mapped to a controller notice.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Controladores.Eventos;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia
{
    internal sealed class AlterandoComandoVeiculoGuia(ServicoControlador<MetasSensorVeiculo,
                                                      MetasAlarmeVeiculo,
                                                      MetasIndicadorVeiculo,
                                                      ParametroTipoAplicacaoVeiculo,
                                                      IndicadoresVeiculo,
                                                      SensoresVeiculo,
                                                     ComandoVeiculo>
        servicoControlador) : CommandHandler<AlterarComandoControlador<ComandoVeiculoGuia>, AvisosControlador>
    {
        /// <summary>
        /// Fixed controller type for this handler. It is cast to byte and combined with the vehicle
        /// application type, so the handler only addresses controllers registered as Guia.
        /// </summary>
        private const IdentidadeTipoControladorVeiculo IdentidadeTipoControlador = IdentidadeTipoControladorVeiculo.Guia;

        public async Task<AvisosControlador> Handle(AlterarComandoControlador<ComandoVeiculoGuia> request,
                                                    EventPublisher eventPublisher,
                                                    CancellationToken cancellationToken)
        {
            // The same identity is used both to restore the controller and to change its command,
            // so both calls target the same device and type.
            IdentidadeDispositivoControlando identidadeDispositivoControlando = new(request.IdentidadeDispositivo,
                                                                                    new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, (byte)IdentidadeTipoControlador));

            var controlador = await servicoControlador.Repositorio.Restaurar(identidadeDispositivoControlando, cancellationToken).NoSync();

            // A missing controller ends the handler early with the not-found notice, before any
            // conversion or change is tried and without publishing an event.
            if (controlador == null)
                return AvisosControlador.DispositivoControladorNaoEncontrado;

            // The request carries the Guia-specific command, but the service takes the general
            // vehicle command, so it is converted first.
            ComandoVeiculo comando = AdaptadorControladorVeiculo.CriarModelo(request.Comando);
            var ret = await servicoControlador.AlterarComando(identidadeDispositivoControlando, comando, cancellationToken).NoSync();

            // Only the correct-change result publishes an event. Any other result is still mapped
            // and returned, but subscribers are not notified.
            if (object.Equals(ret, AlteracaoRealizada.Corretamente))
            {
                // The event takes its identity from the restored controller and carries the
                // request's original Guia command, not the converted model.
                var evento = new ComandoControladorAlterado<ComandoVeiculoGuia>(controlador.DispositivoControlando.Identidade,
                                                                                request.Comando);
                eventPublisher.Publish(evento);
            }
            return AdaptadorControlador.CriarAvisosControlador(ret);
        }
    }
}
