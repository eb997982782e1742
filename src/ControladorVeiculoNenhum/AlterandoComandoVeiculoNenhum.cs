/*
 * Handles a request to change the command of a vehicle controller of the Nenhum type. It builds
 * the controlling-device identity from the request's device and a fixed controller type, and has
 * the controller service apply the adapted command. It publishes a change event only when the
 * service reports the change was done correctly. In every case it maps the service result to
 * controller warnings for the caller.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoNenhum;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Controladores.Mensagens.Controladores.Eventos;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoNenhum;

internal sealed class AlterandoComandoVeiculoNenhum(ServicoControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> servicoControlador) : CommandHandler<AlterarComandoControlador<ComandoVeiculoNenhum>, AvisosControlador>
{
    /// <summary>
    /// The controller type is fixed for this handler, so every request it handles is addressed to
    /// the Nenhum-type controller of the given device.
    /// </summary>
    private const IdentidadeTipoControladorVeiculo IdentidadeTipoControlador = IdentidadeTipoControladorVeiculo.Nenhum;
    private readonly ServicoControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> servicoControlador = servicoControlador;

    public async Task<AvisosControlador> Handle(AlterarComandoControlador<ComandoVeiculoNenhum> request, EventPublisher eventPublisher, CancellationToken cancellationToken)
    {
        // The identity pairs the request's device with the Veiculo application type and the Nenhum
        // enum value cast to byte; the service uses it to locate which controller to change.
        var identidadeDispositivoControlando = new IdentidadeDispositivoControlando(request.IdentidadeDispositivo, new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, (byte)IdentidadeTipoControlador));

        // The request's command is converted to the domain model by the adapter before the service
        // sees it, and the service's return value decides both the event and the reply.
        var ret = await servicoControlador.AlterarComando(identidadeDispositivoControlando, AdaptadorControladorVeiculo.CriarModelo(request.Comando), cancellationToken).NoSync();

        // The static object.Equals makes a null result fail the comparison instead of throwing,
        // and any outcome other than a correct change skips the event.
        if(Equals(ret, AlteracaoRealizada.Corretamente))
        {
            // The event carries the command exactly as received in the request, not the adapted
            // model.
            var evento = new ComandoControladorAlterado<ComandoVeiculoNenhum>(identidadeDispositivoControlando, request.Comando);

            eventPublisher.Publish(evento);                           
        }

        // The result is translated for success and failure alike, so the caller gets a warnings
        // value even when nothing was changed.
        return AdaptadorControlador.CriarAvisosControlador(ret);        
    }
}
