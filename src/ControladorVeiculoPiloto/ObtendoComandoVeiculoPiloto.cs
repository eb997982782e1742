/*
 * Answers a query for the command of a vehicle controller of the Piloto type. It builds the
 * controlling-device identity from the request's device and the fixed Piloto type, then restores
 * that controller through the repository. It returns either the controller's command converted to
 * the Piloto data shape, or the missing-controller warning. No event is published by this handler.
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
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoPiloto;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoPiloto;

internal sealed class ObtendoComandoVeiculoPiloto(RepositorioControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> repositorioControlador) : QueryHandler<ObterComandoControlador<ComandoVeiculoPiloto>, Result<ComandoVeiculoPiloto, AvisosControlador>>
{
    /// <summary>
    /// Fixed type that, cast to byte, selects the Piloto controller of the requested device.
    /// </summary>
    private const IdentidadeTipoControladorVeiculo IdentidadeTipoControlador = IdentidadeTipoControladorVeiculo.Piloto;
    private readonly RepositorioControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> repositorioControlador = repositorioControlador;

    public async Task<Result<ComandoVeiculoPiloto, AvisosControlador>> Handle(ObterComandoControlador<ComandoVeiculoPiloto> request, CancellationToken cancellationToken)
    {
        // Built the same way as in the change handler but with the Piloto type, so a query only
        // finds a controller stored under that type for this device.
        var identidadeDispositivoControlando = new IdentidadeDispositivoControlando(request.IdentidadeDispositivo, new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, (byte)IdentidadeTipoControlador));

        var controlador = await repositorioControlador.Restaurar(identidadeDispositivoControlando, cancellationToken).NoSync();

        // A missing controller is reported as a value, not an exception: the warning is returned
        // and becomes the failure side of the Result.
        if(controlador == null) return AvisosControlador.Controlador_Ausente;

        // The restored controller holds its command wrapped, so the inner command is passed to the
        // adapter, whose output becomes the success side of the Result.
        return AdaptadorControladorVeiculo.CriarDadoVeiculoPiloto(controlador.Comando.Comando);
    }
}
