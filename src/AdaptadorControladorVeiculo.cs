/*
 * Converts a vehicle command model to and from three per-mode message types (Nenhum, Guia, Piloto)
 * by copying LinhaAb, LinhasGuia and Bordadura. Conversion toward a message copies all three
 * fields for every mode, while the way back copies them only for Guia and Piloto.
 */
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoNenhum;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoPiloto;
namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo
{
	public static class AdaptadorControladorVeiculo
	{
		/// <summary>
		/// The three values are passed by position, so each message constructor must take them in
		/// the order LinhaAb, LinhasGuia, Bordadura.
		/// </summary>
		public static ComandoVeiculoNenhum CriarDadoVeiculoNenhum(this ComandoVeiculo comando)
		{
			return new ComandoVeiculoNenhum(comando.LinhaAb, comando.LinhasGuia, comando.Bordadura);
		}
		public static ComandoVeiculoGuia CriarDadoVeiculoGuia(this ComandoVeiculo comando)
		{
			return new ComandoVeiculoGuia(comando.LinhaAb, comando.LinhasGuia, comando.Bordadura);
		}
		public static ComandoVeiculoPiloto CriarDadoVeiculoPiloto(this ComandoVeiculo comando)
		{
			return new ComandoVeiculoPiloto(comando.LinhaAb, comando.LinhasGuia, comando.Bordadura);
		}
		/// <summary>
		/// Ignores its argument and uses the parameterless constructor, so lines and border do not
		/// survive a round trip through the Nenhum type.
		/// </summary>
		public static ComandoVeiculo CriarModelo(this ComandoVeiculoNenhum dado)
		{
			return new ComandoVeiculo();
		}
		public static ComandoVeiculo CriarModelo(this ComandoVeiculoGuia comandoVeiculoGuia)
		{
			return new ComandoVeiculo(comandoVeiculoGuia.LinhaAb, comandoVeiculoGuia.LinhasGuia, comandoVeiculoGuia.Bordadura);
		}
		public static ComandoVeiculo CriarModelo(this ComandoVeiculoPiloto comandoVeiculoPiloto)
		{
			return new ComandoVeiculo(comandoVeiculoPiloto.LinhaAb, comandoVeiculoPiloto.LinhasGuia, comandoVeiculoPiloto.Bordadura);
		}
	}
}
