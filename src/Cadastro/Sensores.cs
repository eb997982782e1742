/*
 * Declares two memberless classes; MetasSensorVeiculo serves as a type argument.
 */
namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;

public sealed class MetasSensorVeiculo;

public sealed class SensoresVeiculo;
