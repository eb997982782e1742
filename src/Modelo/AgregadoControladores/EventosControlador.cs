using Solribex.Framework.Modelo;

namespace Solribex.Maquina.Controladores.Modelo.AgregadoControladores;

public sealed class ControladorInicializado : DomainEvent;

/// <summary>
/// The outcome of a change to a controller.
/// </summary>
public sealed class AlteracaoRealizada : DomainEvent
{
    public static readonly AlteracaoRealizada Corretamente = new();
    public static readonly AlteracaoRealizada ControladorAusente = new();
    public static readonly AlteracaoRealizada SemLinhaAb = new();

    private AlteracaoRealizada() { }
}
