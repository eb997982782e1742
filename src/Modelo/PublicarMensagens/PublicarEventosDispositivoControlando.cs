/*
 * A command asking for any event object to be handed to the device with the given identity. The
 * answer is an AvisosPublicacaoEventos warning.
 */
using Ardalis.SmartEnum;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;

namespace Solribex.Maquina.Controladores.Modelo.PublicarMensagens;

/// <summary>
/// Hands an event to the device it is about.
/// </summary>
public sealed record PublicarEventosDispositivoControlando(IdentidadeDispositivo IdentidadeDispositivo, object Evento) : Command<AvisosPublicacaoEventos>;

public sealed class AvisosPublicacaoEventos : SmartEnum<AvisosPublicacaoEventos, string>
{
    public static readonly AvisosPublicacaoEventos Publicado = new(nameof(Publicado));

    /// <summary>
    /// Name and value are the same string, so the name alone identifies each warning.
    /// </summary>
    private AvisosPublicacaoEventos(string nome) : base(nome, nome) { }
}
