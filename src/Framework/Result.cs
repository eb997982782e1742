/*
 * Holds either a value or the warning in its place. Instances are made only through the two
 * implicit conversions, and TryGetValue reads them back.
 */
using System.Diagnostics.CodeAnalysis;

namespace Solribex.Framework.Aplicacao.Messaging;

/// <summary>
/// Either a value or the warning that took its place.
/// </summary>
public sealed class Result<TValue, TAviso>
{
    private readonly TValue? value;
    private readonly TAviso? aviso;
    /// <summary>
    /// This flag alone decides the outcome; a null value does not make a result a warning.
    /// </summary>
    private readonly bool temValor;

    private Result(TValue? value, TAviso? aviso, bool temValor)
    {
        this.value = value;
        this.aviso = aviso;
        this.temValor = temValor;
    }

    /// <summary>
    /// Both out parameters are always set, and the one that is not chosen holds its default.
    /// </summary>
    public bool TryGetValue([NotNullWhen(true)] out TValue? value, [NotNullWhen(false)] out TAviso? aviso)
    {
        value = this.value;
        aviso = this.aviso;
        return temValor;
    }

    public static implicit operator Result<TValue, TAviso>(TValue value) => new(value, default, true);

    public static implicit operator Result<TValue, TAviso>(TAviso aviso) => new(default, aviso, false);
}
