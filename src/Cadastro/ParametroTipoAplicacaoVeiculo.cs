namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;

/// <summary>
/// Position corrections of a vehicle, in metres.
/// </summary>
public sealed class ParametroTipoAplicacaoVeiculo
{
    public double? CorrecaoDeRealinhamentoX { get; set; }
    public double? CorrecaoDeRealinhamentoY { get; set; }
    public double? DeslocamentoAntenaX { get; set; }
    public double? DeslocamentoAntenaY { get; set; }
}
