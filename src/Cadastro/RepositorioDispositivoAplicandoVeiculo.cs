/*
 * Sends one request on the bus for the vehicle record of a device that applies. The request is
 * closed over the vehicle's sensor, alarm, indicator and parameter types, so callers get the typed
 * record or an AvisosDispositivoAplicando warning without spelling these types out.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando.Dados;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosAplicando;

/// <summary>
/// Asks the registry over the bus for the vehicle record of a device that applies, creating it for a registered device.
/// </summary>
public static class RepositorioDispositivoAplicandoVeiculo
{
    /// <summary>
    /// Whichever handler the bus finds for this request type decides whether the record is read or
    /// created.
    /// </summary>
    public static Task<Result<DispositivoAplicando<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo>, AvisosDispositivoAplicando>> ObterOuInicializar(
        Bus bus, IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo, CancellationToken cancellationToken)
    {
        // The Task from Send is returned without being awaited; because Send is async, an error
        // such as a missing handler surfaces when the caller awaits it.
        return bus.Send(new ObterOuInicializarDispositivoAplicando<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo>(
            solicitante, identidadeDispositivo), cancellationToken);
    }
}
