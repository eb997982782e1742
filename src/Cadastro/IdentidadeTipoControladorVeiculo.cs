namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;

/// <summary>
/// The vehicle controller types; the byte value is part of the key a controller is stored under.
/// </summary>
public enum IdentidadeTipoControladorVeiculo : byte
{
    Nenhum,
    Guia,
    Piloto
}
