/*
 * A controller type's own state derives from ControladorEspecifico, which carries only the type
 * identity. A ServicoControladorEspecificoFabrica subclass builds that state from the identity, as
 * ServicoControladorEspecificoVeiculoFabrica does for vehicles.
 */
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;

namespace Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;

/// <summary>
/// The part of a controller that belongs to its controller type.
/// </summary>
public abstract class ControladorEspecifico<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando>(IdentidadeTipoControlador identidadeTipoControlador)
{
    public IdentidadeTipoControlador IdentidadeTipoControlador { get; } = identidadeTipoControlador;
}

public abstract class ServicoControladorEspecificoFabrica<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando>
{
    /// <summary>
    /// Each controller type's factory overrides this to return its own subclass.
    /// </summary>
    public abstract ControladorEspecifico<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando> Criar(IdentidadeTipoControlador identidadeTipoControlador);
}
