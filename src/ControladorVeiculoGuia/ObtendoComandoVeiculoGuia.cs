/*
 * Answers a query for a guide vehicle's current command. The handler builds the key of the
 * controller bound to the requested device, restores that controller from the repository, and
 * converts its stored vehicle command into the guide-specific command. When nothing is stored for
 * that key, a warning is returned instead of a command.
 */
using System.Threading;
using System.Threading.Tasks;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia
{
    internal sealed class ObtendoComandoVeiculoGuia : QueryHandler<ObterComandoControlador<ComandoVeiculoGuia>, Result<ComandoVeiculoGuia, AvisosControlador>>
    {
        private readonly RepositorioControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> repositorioControlador;
        /// <summary>
        /// The byte value of this fixed controller type becomes part of the lookup key, so this
        /// handler only finds controllers registered under the guide type for vehicle applications.
        /// </summary>
        private const IdentidadeTipoControladorVeiculo IdentidadeTipoControlador = IdentidadeTipoControladorVeiculo.Guia;
        public ObtendoComandoVeiculoGuia(RepositorioControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> repositorioControlador)
        {
            this.repositorioControlador = repositorioControlador;
        }

        public async Task<Result<ComandoVeiculoGuia, AvisosControlador>> Handle(ObterComandoControlador<ComandoVeiculoGuia> request, CancellationToken cancellationToken)
        {
            // The key pairs the requested device with the vehicle application and the guide type.
            // A controller kept for the same device under another type does not match this key.
            IdentidadeDispositivoControlando identidadeDispositivoControlando = new(request.IdentidadeDispositivo, new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, (byte)IdentidadeTipoControlador));

            Controlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> controlador = await repositorioControlador.Restaurar(identidadeDispositivoControlando, cancellationToken).NoSync();
            // A missing controller is returned as a warning value, not raised as an error. Both
            // this value and the converted command reach the Result type through implicit
            // conversions.
            if (controlador == null) return AvisosControlador.DispositivoNaoRegistradoComandoDescartado;
            // Only the inner command held by the controller's command is passed to the adapter,
            // which turns it into the guide vehicle form.
            return AdaptadorControladorVeiculo.CriarDadoVeiculoGuia(controlador.Comando.Comando);
        }
    }
}
