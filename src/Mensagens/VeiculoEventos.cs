/*
 * Events carrying the point marked as A or as B for one controlled device, the same values MarcarA
 * and MarcarB take.
 */
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos;

public sealed record EventoVeiculoMarcarA(IdentidadeDispositivoControlando Identidade, Position2D PontoA);

public sealed record EventoVeiculoMarcarB(IdentidadeDispositivoControlando Identidade, Position2D PontoB);
