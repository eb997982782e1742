/*
 * An applying device known by its identity alone; its type parameters appear in no member.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;

namespace Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando.Dados;

public sealed record DispositivoAplicando<TMetaSensor, TMetaAlarme, TMetaIndicador, TParametro>(IdentidadeDispositivo IdentidadeDispositivo);
