/*
 * Reads, creates or alters the registry record of a device under a vehicle controller type, each
 * by sending one request on the bus. All three requests take their key from Identidade, so a
 * record created through ObterOuInicializar is found again by Obter and replaced by Alterar only
 * when the same device and controller type are given.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosControlando;

/// <summary>
/// Asks the registry over the bus for the record of a device controlled by a vehicle controller type.
/// </summary>
public static class RepositorioDispositivoControlandoVeiculo
{
    /// <summary>
    /// Replies with the record, or with an AvisosDispositivoControlando warning when the handler
    /// returns one.
    /// </summary>
    public static Task<Result<DispositivoControlando<ParametroTipoAplicacaoVeiculo>, AvisosDispositivoControlando>> Obter(Bus bus,
        IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo, IdentidadeTipoControladorVeiculo tipoControlador,
        CancellationToken cancellationToken)
    {
        return bus.Send(new ObterDispositivoControlando<ParametroTipoAplicacaoVeiculo>(solicitante,
            Identidade(identidadeDispositivo, tipoControlador)), cancellationToken);
    }

    public static Task<Result<DispositivoControlando<ParametroTipoAplicacaoVeiculo>, AvisosDispositivoControlando>> ObterOuInicializar(Bus bus,
        IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo, IdentidadeTipoControladorVeiculo tipoControlador,
        IEnumerable<Metre> larguras, CancellationToken cancellationToken)
    {
        // ToList enumerates larguras once here and sends a list of its own, so later changes to
        // the caller's sequence do not reach the request.
        return bus.Send(new ObterOuInicializarDispositivoControlando<ParametroTipoAplicacaoVeiculo>(solicitante,
            Identidade(identidadeDispositivo, tipoControlador), larguras.ToList()), cancellationToken);
    }

    /// <summary>
    /// The bus reply is returned only as a plain Task, so the caller can wait for it but cannot
    /// read the response.
    /// </summary>
    public static Task Alterar(Bus bus, IdentidadeDispositivo solicitante,
        DispositivoControlando<ParametroTipoAplicacaoVeiculo> dispositivoControlando, CancellationToken cancellationToken)
    {
        return bus.Send(new AlterarDispositivoControlando<ParametroTipoAplicacaoVeiculo>(solicitante, dispositivoControlando), cancellationToken);
    }

    /// <summary>
    /// For example, Guia gives IdentidadeTipoControlador(IdentidadeTipoAplicacao(1), 1), and Piloto
    /// gives byte 2; Nenhum gives 0.
    /// </summary>
    private static IdentidadeDispositivoControlando Identidade(IdentidadeDispositivo identidadeDispositivo, IdentidadeTipoControladorVeiculo tipoControlador)
    {
        return new IdentidadeDispositivoControlando(identidadeDispositivo,
            new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, (byte)tipoControlador));
    }
}
