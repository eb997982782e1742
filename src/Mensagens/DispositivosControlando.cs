/*
 * Messages about a controlling device record, each naming the asking device in Solicitante. The
 * query only reads a record, and the command reads one or starts it. The change command answers
 * with a plain bool instead of a warning result.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;

namespace Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;

public sealed record ObterDispositivoControlando<TParametro>(IdentidadeDispositivo Solicitante, IdentidadeDispositivoControlando Identidade)
    : Query<Result<DispositivoControlando<TParametro>, AvisosDispositivoControlando>>;

/// <summary>
/// Unlike the plain query, this command also carries the widths, as a read-only list of Metre
/// values.
/// </summary>
public sealed record ObterOuInicializarDispositivoControlando<TParametro>(IdentidadeDispositivo Solicitante, IdentidadeDispositivoControlando Identidade, IReadOnlyList<Metre> Larguras)
    : Command<Result<DispositivoControlando<TParametro>, AvisosDispositivoControlando>>;

public sealed record AlterarDispositivoControlando<TParametro>(IdentidadeDispositivo Solicitante, DispositivoControlando<TParametro> DispositivoControlando)
    : Command<bool>;
