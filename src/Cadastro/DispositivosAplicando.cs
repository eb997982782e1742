/*
 * Defines DispositivoNaoRegistrado, the one warning of a device-applying record, as a string smart
 * enum whose name and value are the same.
 */
using Ardalis.SmartEnum;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosAplicando;

public sealed class AvisosDispositivoAplicando : SmartEnum<AvisosDispositivoAplicando, string>
{
    public static readonly AvisosDispositivoAplicando DispositivoNaoRegistrado = new(nameof(DispositivoNaoRegistrado));

    private AvisosDispositivoAplicando(string nome) : base(nome, nome) { }
}
