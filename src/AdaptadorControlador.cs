/*
 * Turns the domain event that a controller change returns into an AvisosControlador warning. An
 * initialisation matches by type; the other outcomes are compared with == against the shared
 * AlteracaoRealizada values. Any other event throws.
 */
using Solribex.Framework.Modelo;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo
{
	/// <summary>
	/// Maps the domain event a controller change returns to the warning the caller receives.
	/// </summary>
	public static class AdaptadorControlador
	{
		public static AvisosControlador CriarAvisosControlador(this DomainEvent evento)
		{
			if (evento is ControladorInicializado)
				return AvisosControlador.Inicializado;
			// ControladorAusente is reported as DispositivoControladorNaoEncontrado, not as
			// Controlador_Ausente.
			if (evento == AlteracaoRealizada.Corretamente)
				return AvisosControlador.AlteracaoRealizada;
			if (evento == AlteracaoRealizada.ControladorAusente)
				return AvisosControlador.DispositivoControladorNaoEncontrado;
			if (evento == AlteracaoRealizada.SemLinhaAb)
				return AvisosControlador.LinhaAbAusente;
			throw new ArgumentOutOfRangeException(nameof(evento), evento, null);
		}
	}
}
