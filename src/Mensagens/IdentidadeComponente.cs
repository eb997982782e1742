/*
 * A Guid wrapped as a record, so it compares by value.
 */
namespace Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;

public sealed record IdentidadeComponente(Guid Valor);
