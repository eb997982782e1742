/*
 * Handles a request to change the command of a pilot-type vehicle controller. It builds the target
 * identity from the request's device plus the vehicle application type and the pilot controller
 * type, then passes the adapted command to the shared controller service. The domain event the
 * service returns decides whether a change event is published and is turned into the warnings
 * result.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Controladores.Eventos;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoPiloto;
using Solribex.Maquina.Mensagens.ModuloControlador;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoPiloto;

internal sealed class AlterandoComandoVeiculoPiloto(ServicoControlador<
                                                        MetasSensorVeiculo,
                                                        MetasAlarmeVeiculo,
                                                        MetasIndicadorVeiculo,
                                                        ParametroTipoAplicacaoVeiculo,
                                                        IndicadoresVeiculo,
                                                        SensoresVeiculo,
                                                        ComandoVeiculo> servicoControlador)
    : CommandHandler<AlterarComandoControlador<ComandoVeiculoPiloto>, AvisosControlador>
{
    /// <summary>
    /// Cast to byte below, this value forms the controller-type part of every identity this handler
    /// builds, so the handler only ever addresses pilot controllers.
    /// </summary>
    private const IdentidadeTipoControladorVeiculo IdentidadeTipoControlador = IdentidadeTipoControladorVeiculo.Piloto;

    public async Task<AvisosControlador> Handle(AlterarComandoControlador<ComandoVeiculoPiloto> request, EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // The same device id under another application or controller type is a different target,
        // so both type parts must match the controller being changed.
        IdentidadeDispositivoControlando identidadeDispositivoControlando = new(request.IdentidadeDispositivo,new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, (byte)IdentidadeTipoControlador));
        // The request command is converted to the domain model before the call, and the returned
        // event is kept for both the publish decision and the result.
        DomainEvent ret =  await servicoControlador.AlterarComando(identidadeDispositivoControlando, AdaptadorControladorVeiculo.CriarModelo(request.Comando), cancellationToken).NoSync();

        // Any result other than Corretamente skips publishing, so listeners only hear of changes
        // the service accepted.
        if (Equals(ret,AlteracaoRealizada.Corretamente))
        {
            ComandoControladorAlterado<ComandoVeiculoPiloto> evento = new(identidadeDispositivoControlando, request.Comando);
            // The event carries the request's original command, not the converted domain model.
            eventPublisher.Publish(evento);
        }

        // Warnings are built from the service result on every path, whether or not the change
        // succeeded.
        return AdaptadorControlador.CriarAvisosControlador(ret);
    }
}
