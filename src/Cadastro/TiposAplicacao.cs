/*
 * Wraps an application type in one byte, compared by value; Veiculo is 1.
 */
namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;

public sealed record IdentidadeTipoAplicacao(byte Valor);

public static class FabricaIdentidadeTipoAplicacao
{
    public static readonly IdentidadeTipoAplicacao Veiculo = new(1);
}
