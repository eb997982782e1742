using Ardalis.SmartEnum;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;

/// <summary>
/// The registry's record of a device controlled by one controller type.
/// </summary>
public sealed record DispositivoControlando<TParametro>(
    IdentidadeDispositivoControlando Identidade,
    ComponenteTeorico ComponenteTeoricoSensorPosicao,
    IdentidadeEletronica IdentidadeEletronica,
    TParametro Parametros,
    IReadOnlyList<Metre> Larguras);

/// <summary>
/// The component the record assigns to a role, when one is assigned.
/// </summary>
public sealed class ComponenteTeorico
{
    public IdentidadeComponente? IdentidadeComponente { get; set; }
}

public sealed class AvisosDispositivoControlando : SmartEnum<AvisosDispositivoControlando, string>
{
    public static readonly AvisosDispositivoControlando NaoEncontrado = new(nameof(NaoEncontrado));

    private AvisosDispositivoControlando(string nome) : base(nome, nome) { }
}
