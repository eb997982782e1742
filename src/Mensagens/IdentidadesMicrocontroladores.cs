/*
 * Two Guid identities kept as separate types, so neither passes for the other.
 */
namespace Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;

public sealed record IdentidadeMicrocontrolador(Guid Valor);

public sealed record IdentidadeEletronica(Guid Valor);
