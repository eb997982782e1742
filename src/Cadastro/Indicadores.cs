/*
 * Declares two memberless classes; MetasIndicadorVeiculo serves as a type argument.
 */
namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;

public sealed class MetasIndicadorVeiculo;

public sealed class IndicadoresVeiculo;
