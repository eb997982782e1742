/*
 * Chooses the side toward which ComandoRealinharAlterado shifts the reference line.
 */
namespace Solribex.Maquina.Controladores.Modelo;

public enum DirecaoDeRealinhamento
{
    Esquerda,
    Direita
}
