/*
 * Answers the query for the current command of a vehicle controller whose type is Nenhum. It
 * builds the controlled-device identity from the requested device, the fixed Veiculo application
 * type and this controller type. It then restores the controller from the repository. It either
 * reports an unknown-controller notice or maps the stored command into a ComandoVeiculoNenhum
 * result. Apart from the injected repository, no state is kept between calls.
 */
using System;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoNenhum;
using Solribex.Maquina.Controladores.Modelo.Veiculo;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoNenhum;

internal sealed class ObtendoComandoVeiculoNenhum
    : QueryHandler<ObterComandoControlador<ComandoVeiculoNenhum>, Result<ComandoVeiculoNenhum, AvisosControlador>>
{
    #region Constructors

    /// <summary>
    /// This is the fixed controller type. It is cast to byte when the identity is built, so this
    /// handler only ever looks up Nenhum controllers.
    /// </summary>
    private const IdentidadeTipoControladorVeiculo IdentidadeTipoControlador = IdentidadeTipoControladorVeiculo.Nenhum;

    /// <summary>
    /// This repository holds vehicle controllers. It is typed by the vehicle sensor, alarm,
    /// indicator and application-parameter metadata, with ComandoVeiculo as the command type, and
    /// it is the handler's only dependency.
    /// </summary>
    private readonly Modelo.AgregadoControladores.RepositorioControlador<Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores.MetasSensorVeiculo,
        Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes.MetasAlarmeVeiculo,
        Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores.MetasIndicadorVeiculo,
        Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao.ParametroTipoAplicacaoVeiculo,
        Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores.IndicadoresVeiculo,
        Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores.SensoresVeiculo, Modelo.AgregadoControladoresEspecificos.ComandoVeiculo> repositorioControlador;

    public ObtendoComandoVeiculoNenhum(
        Modelo.AgregadoControladores.RepositorioControlador<Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores.MetasSensorVeiculo,
            Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes.MetasAlarmeVeiculo,
            Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores.MetasIndicadorVeiculo,
            Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao.ParametroTipoAplicacaoVeiculo,
            Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores.IndicadoresVeiculo,
            Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores.SensoresVeiculo, Modelo.AgregadoControladoresEspecificos.ComandoVeiculo> repositorioControlador)
    {
        this.repositorioControlador = repositorioControlador;
    }

    #endregion

    public async Task<Result<ComandoVeiculoNenhum, AvisosControlador>> Handle(ObterComandoControlador<ComandoVeiculoNenhum> request,
        CancellationToken cancellationToken)
    {
        // The identity pairs the requested device with the Veiculo application type and the Nenhum
        // type byte.
        IdentidadeDispositivoControlando identidadeDispositivoControlando = new(request.IdentidadeDispositivo,
            new IdentidadeTipoControlador(Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao.FabricaIdentidadeTipoAplicacao.Veiculo, (byte)IdentidadeTipoControlador));
        
        var controlador = await repositorioControlador.Restaurar(identidadeDispositivoControlando, cancellationToken).NoSync();
        
        // A missing controller does not raise an exception. Returning the
        // IdentidadeControladorDesconhecida notice relies on an implicit conversion into the
        // failure side of the Result.
        if (controlador == null) 
            return AvisosControlador.IdentidadeControladorDesconhecida;
        
        // controlador.Comando.Comando reaches the stored command inside the restored controller.
        // The adapter then builds the ComandoVeiculoNenhum data from it for the success case.
        return AdaptadorControladorVeiculo.CriarDadoVeiculoNenhum(controlador.Comando.Comando);
    }
}
