/*
 * A command that gets an applying device, starting it when it does not exist yet. The answer is
 * either the device or an AvisosDispositivoAplicando warning, and Solicitante names the device
 * that asks.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosAplicando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando.Dados;

namespace Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando;

public sealed record ObterOuInicializarDispositivoAplicando<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro>(IdentidadeDispositivo Solicitante, IdentidadeDispositivo IdentidadeDispositivo)
    : Command<Result<DispositivoAplicando<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro>, AvisosDispositivoAplicando>>;
