/*
 * Holds the AB curves of a job as a read-only list of polylines.
 */
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Trabalhos.Dados;

public sealed record InformacaoCurvaAB(IReadOnlyList<GeoPolyLine2D> Curvas);
