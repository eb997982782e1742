/*
 * Publishes vehicle domain events for a controlling device. Each method builds one event from its
 * arguments and wraps it in a PublicarEventosDispositivoControlando message addressed by the
 * identity's IdentidadeDispositivo. It then sends that message over the bus, expecting an
 * AvisosPublicacaoEventos reply. The class keeps no state besides the bus, and each call awaits
 * only its own send, so no call depends on another having run first.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Maquina.Controladores.Modelo.PublicarMensagens;
using Solribex.Maquina.Controladores.Modelo.Veiculo.AgregadoVeiculo;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos.VeiculoGuia;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Trabalhos.Dados;
namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo
{
    internal sealed class ServicoEnvioEventosDominioControladorVeiculo : EventoDominioControladorVeiculo
	{
		/// <summary>
		/// Injected once and used by every method, always with the same reply type.
		/// </summary>
		private readonly Framework.Aplicacao.Messaging.Bus bus;

		public ServicoEnvioEventosDominioControladorVeiculo(Framework.Aplicacao.Messaging.Bus bus)
		{
			this.bus = bus;
		}

		public async Task LinhaAbCriada(IdentidadeDispositivoControlando identidade, GeoPolyLine2D linhaAb, CancellationToken cancellationToken)
		{
			var evento = new EventoVeiculoLinhaAbCriada(identidade, linhaAb);
			// The reply is awaited but not used, so the task completes when the send completes.
			// The device id addresses the message while the full identity also travels inside the
			// event. Every method below repeats this pattern.
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		/// <summary>
		/// Both indices are forwarded as plain ints with no range check against linhasGuia here,
		/// together with the flag saying whether planning is complete.
		/// </summary>
		public async Task LinhasGuiaCriadas(IdentidadeDispositivoControlando identidade, IEnumerable<GeoPolyLine2D> linhasGuia, int selectedLineIndex, int zeroLineIndex, bool planejamentoCompleto, CancellationToken cancellationToken)
		{
			var evento = new EventoVeiculoLinhasGuiaCriadas(identidade, linhasGuia, selectedLineIndex, zeroLineIndex, planejamentoCompleto);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		/// <summary>
		/// The three BordaduraCriada overloads differ only in which border shape reaches the event:
		/// this one sends a polyline, the next a polygon, and the third both. C# picks the overload
		/// from the argument types.
		/// </summary>
		public async Task BordaduraCriada(IdentidadeDispositivoControlando identidade, GeoPolyLine2D bordaduraLine, bool bordaduraClosed, CancellationToken cancellationToken)
		{
			var evento = new EventoVeiculoBordaduraCriada(identidade, bordaduraLine, bordaduraClosed);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		public async Task BordaduraCriada(IdentidadeDispositivoControlando identidade, GeoPolygon2D bordadura, bool bordaduraClosed, CancellationToken cancellationToken)
		{
			var evento = new EventoVeiculoBordaduraCriada(identidade, bordadura, bordaduraClosed);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		public async Task BordaduraCriada(IdentidadeDispositivoControlando identidade, GeoPolyLine2D bordaduraLine, GeoPolygon2D bordadura, bool bordaduraClosed, CancellationToken cancellationToken)
		{
			var evento = new EventoVeiculoBordaduraCriada(identidade, bordaduraLine, bordadura, bordaduraClosed);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		/// <summary>
		/// Sends the indices together with the parallel-line count and the pattern-import flag, so
		/// receivers get the selection context in one event.
		/// </summary>
		public async Task LinhaSelecionadaMudada(IdentidadeDispositivoControlando identidade, int selectedLineIndex, int zeroLineIndex, int linhasParalelasCount, bool linhasPatternImportadas, CancellationToken cancellationToken)
		{
			var evento = new EventoVeiculoLinhaSelecionadaMudada(identidade, selectedLineIndex, zeroLineIndex, linhasParalelasCount, linhasPatternImportadas);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		public async Task LinhasAbSalvas(IdentidadeDispositivoControlando identidade, InformacaoCurvaAB curvasSalvas, CancellationToken cancellationToken)
		{
			var evento = new EventoVeiculoLinhasAbSalvas(identidade, curvasSalvas);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		/// <summary>
		/// The boolean is sent either way, so a border's absence is reported as an event too.
		/// </summary>
		public async Task BordaduraCriadaNaoCriada(IdentidadeDispositivoControlando identidade, bool bordaduraCriada, CancellationToken cancellationToken)
		{
			var evento = new EventoVeiculoBordaduraCriadaNaoCriada(identidade, bordaduraCriada);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		/// <summary>
		/// Size and angle arrive as Metre and ArcDegree values, so their units are fixed by type.
		/// The direita flag is passed through as given.
		/// </summary>
		public async Task ManobraCriada(IdentidadeDispositivoControlando identidade, Mathematics.Model.Dimensions.Length.Metre size, Position2D position, Mathematics.Model.Dimensions.PlaneAngle.ArcDegree angle, bool direita, CancellationToken cancellationToken)
		{
			var evento = new EventoVeiculoManobraCriada(identidade, size, position, angle, direita);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		/// <summary>
		/// Forwards the polygons as one collection in a single event.
		/// </summary>
		public async Task PoligonosKdTreeMudado(IdentidadeDispositivoControlando identidade, IEnumerable<GeoPolygon2D> polygonTrajetoria, CancellationToken cancellationToken)
		{
			var evento = new EventoVeiculoPoligonosKdTree(identidade, polygonTrajetoria);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		/// <summary>
		/// Points A and B are published by separate methods, so marking both takes two sends.
		/// </summary>
		public async Task MarcarA(IdentidadeDispositivoControlando identidade, Position2D pontoA, CancellationToken cancellationToken)
		{
			var evento = new Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos.EventoVeiculoMarcarA(identidade, pontoA);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		public async Task MarcarB(IdentidadeDispositivoControlando identidade, Position2D pontoB, CancellationToken cancellationToken)
		{
			var evento = new Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos.EventoVeiculoMarcarB(identidade, pontoB);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		public async Task BandeiraCriada(IdentidadeDispositivoControlando identidade, Position2D posicaoBandeira, CancellationToken cancellationToken)
		{
			var evento = new Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos.VeiculoGuia.EventoVeiculoBandeiraCriada(identidade, posicaoBandeira);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

		/// <summary>
		/// The speed is typed as KilometrePerHour, so callers must convert before calling.
		/// </summary>
		public async Task VelocidadeMudada(IdentidadeDispositivoControlando identidade, Solribex.Mathematics.Model.Dimensions.Speed.KilometrePerHour velocidade, CancellationToken cancellationToken)
		{
			var evento = new Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos.VeiculoGuia.EventoVeiculoVelocidadeMudada(identidade, velocidade);
			await bus.Send<AvisosPublicacaoEventos>(
				new PublicarEventosDispositivoControlando(identidade.IdentidadeDispositivo, evento), cancellationToken).NoSync();
		}

	}
}
