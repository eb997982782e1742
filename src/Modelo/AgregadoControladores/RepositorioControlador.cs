/*
 * Controllers are held in a ConcurrentDictionary keyed by the controlling identity, so several
 * threads can call Restaurar and Guardar. Both return already completed Tasks.
 */
using System.Collections.Concurrent;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;

namespace Solribex.Maquina.Controladores.Modelo.AgregadoControladores;

/// <summary>
/// Keeps the started controllers in memory, one for each controlling identity.
/// </summary>
public sealed class RepositorioControlador<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando>
{
    private readonly ConcurrentDictionary<IdentidadeDispositivoControlando, Controlador<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando>> controladores = new();

    public Task<Controlador<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando>?> Restaurar(IdentidadeDispositivoControlando identidade, CancellationToken cancellationToken)
    {
        // Answers null for an unknown identity. A controller that is found is the stored instance
        // itself, so changes made to it show up in every later restore.
        return Task.FromResult(controladores.GetValueOrDefault(identidade));
    }

    public Task Guardar(Controlador<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando> controlador, CancellationToken cancellationToken)
    {
        // The key is read from the controller's own record, so storing a second controller for
        // that identity replaces the first.
        controladores[controlador.DispositivoControlando.Identidade] = controlador;
        return Task.CompletedTask;
    }
}
