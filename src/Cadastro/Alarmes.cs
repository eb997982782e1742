/*
 * Declares MetasAlarmeVeiculo, a memberless class used only as a type argument.
 */
namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;

public sealed class MetasAlarmeVeiculo;
