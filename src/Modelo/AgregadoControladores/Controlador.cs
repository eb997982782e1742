using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;

namespace Solribex.Maquina.Controladores.Modelo.AgregadoControladores;

/// <summary>
/// A started controller: the registry record it was started with, its command and its type's own state.
/// </summary>
public sealed record Controlador<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando>(
    DispositivoControlando<TParametro> DispositivoControlando,
    ComandoControlador<TComando> Comando,
    ControladorEspecifico<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro, TIndicadores, TSensores, TComando> Especifico,
    bool Configurado);

public sealed class ComandoControlador<TComando>(TComando comando)
{
    public TComando Comando { get; set; } = comando;
}
