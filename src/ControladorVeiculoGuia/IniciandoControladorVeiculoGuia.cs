/*
 * Starts a guide-type vehicle controller for one device and returns a notice describing the
 * outcome. It loads the device's controlling record. If that record is missing, it first gets or
 * creates the applying record, then gets or creates the controlling record. It then checks whether
 * a position sensor is already assigned and pushes the current offsets to it. When no sensor is
 * assigned, or the request asks to reconfigure, it assigns the first precise or plain position
 * sensor found and saves the record. Finally it hands the record and a factory-built specific
 * controller to the controller service, and maps the resulting event to a notice.
 */
using System.Diagnostics;

using Ardalis.SmartEnum;

using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladores;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Maquina.Controladores.Modelo.AgregadoDispositivosAplicando;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;
using Length = Solribex.Mathematics.Model.Dimensions.Length;
using Time = Solribex.Mathematics.Model.Dimensions.Time;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Controladores.CasosDeUso.Veiculo.ControladorVeiculoGuia
{
	internal sealed class IniciandoControladorVeiculoGuia:
			CommandHandler<IniciarControlador<AvisosVeiculoGuia>, AvisosVeiculoGuia>
	{
		private const IdentidadeTipoControladorVeiculo IdentidadeTipoControlador = IdentidadeTipoControladorVeiculo.Guia;

		/// <summary>
		/// Service that receives the prepared record in Handle and produces the initialization
		/// event, or null.
		/// </summary>
		private readonly ServicoControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo,
				ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo>
				servicoControlador;
		private readonly Bus bus;
		/// <summary>
		/// Builds the specific controller from the controller type identity stored on the record.
		/// </summary>
		private readonly ServicoControladorEspecificoFabrica<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo,
				ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo>
				fabricaControladorEspecifico;

		/// <summary>
		/// All three dependencies are stored as given and used only inside Handle and its helpers.
		/// </summary>
		public IniciandoControladorVeiculoGuia(Bus bus, ServicoControladorEspecificoFabrica<MetasSensorVeiculo, MetasAlarmeVeiculo,
				MetasIndicadorVeiculo, ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo>
				fabricaControladorEspecifico,
				ServicoControlador<MetasSensorVeiculo, MetasAlarmeVeiculo, MetasIndicadorVeiculo,
						ParametroTipoAplicacaoVeiculo, IndicadoresVeiculo, SensoresVeiculo, ComandoVeiculo> servicoControlador)
		{
			this.servicoControlador = servicoControlador;
			this.bus = bus;
			this.fabricaControladorEspecifico = fabricaControladorEspecifico;
		}

		/// <summary>
		/// Failures come back as notice values rather than exceptions; each early return hands back
		/// the notice from the step that failed.
		/// </summary>
		public async Task<AvisosVeiculoGuia> Handle(IniciarControlador<AvisosVeiculoGuia> request,
				EventPublisher eventPublisher, CancellationToken cancellationToken)
		{
			// Each lookup result exposes TryGetValue, which yields either the value or a notice.
			var cstDispositivo = await RepositorioDispositivoControlandoVeiculo.Obter(bus,
					request.Solicitante, request.IdentidadeDispositivo, IdentidadeTipoControladorVeiculo.Guia, cancellationToken).NoSync();
			if (!cstDispositivo.TryGetValue(out var dispositivoControlando, out var aviso))
			{
				// The applying record is obtained or created first; if that fails, its notice is
				// returned and no controlling record is created.
				var cstDispositivoAplicando = await RepositorioDispositivoAplicandoVeiculo.ObterOuInicializar(bus, request.Solicitante,
						request.IdentidadeDispositivo, cancellationToken).NoSync();
				if (!cstDispositivoAplicando.TryGetValue(out var dispositivoAplicando, out var avisoDispositivoAplicando))
					return avisoDispositivoAplicando;

				// The second attempt creates the record if needed, with four lengths of 3 metres;
				// any failure notice replaces the one from the first lookup.
				cstDispositivo = await RepositorioDispositivoControlandoVeiculo.ObterOuInicializar(bus, request.Solicitante, request.IdentidadeDispositivo,
						IdentidadeTipoControladorVeiculo.Guia, new Length.Metre[] { new (3), new (3), new (3), new (3)}, cancellationToken).NoSync();
				if (!cstDispositivo.TryGetValue(out dispositivoControlando, out aviso))
					return aviso;
			}

			// True only when a sensor identity is set and that sensor could be fetched as a plain
			// or precise position sensor.
			var existenteConfiguracao = await ChecarConfiguracao(request.Solicitante, dispositivoControlando, cancellationToken).NoSync();

			if (!existenteConfiguracao || request.Reconfigurar)
			{
				// configurar componentes
				existenteConfiguracao = await Configurar(request.Solicitante, dispositivoControlando, cancellationToken).NoSync();
				// When Configurar found no sensor, nothing is saved and the controller is not started.
				if (!existenteConfiguracao)
					return AvisosVeiculoGuia.ConfiguracaoNaoRealizada;

				// Configurar changed the sensor identity only on the in-memory record, so it must
				// be saved here before the controller starts; the result of Alterar is not
				// checked.
				await RepositorioDispositivoControlandoVeiculo.Alterar(bus, request.Solicitante, dispositivoControlando,
						cancellationToken).NoSync();
			}

			// Here existenteConfiguracao is always true, because both paths reaching this call
			// have either confirmed it or returned early.
			var evento = await servicoControlador.Inicializar(request.Solicitante, dispositivoControlando, 
					request.SessaoDoDispositivo, fabricaControladorEspecifico.Criar(dispositivoControlando.Identidade.IdentidadeTipoControlador),
					existenteConfiguracao, true, true, new Time.Minute(10), new Time.Second(1), false, new Length.Metre(1),
					new Time.Millisecond(0), true, false, 1, cancellationToken).NoSync();

			// A null event is reported as DispositivoNaoAlterado instead of being passed to the
			// adapter.
			if (evento is null)
				return AvisosVeiculoGuia.DispositivoNaoAlterado;

			var avisoControlador = AdaptadorControlador.CriarAvisosControlador(evento);
			if (avisoControlador == AvisosControlador.Inicializado)
			{
				// Debug.WriteLine is conditional on the DEBUG symbol, so this trace is absent from
				// release builds and does not affect the result.
				Debug.WriteLine("Controlador Inicializado!!!");
			}

			return avisoControlador;
		}

		/// <summary>
		/// Looks up the assigned identity as a plain position sensor first and as a precise one
		/// second. If found, it resends that sensor's own settings with only the offset replaced,
		/// and only when both realignment corrections are present.
		/// </summary>
		private async Task<bool> ChecarConfiguracao(IdentidadeDispositivo solicitante, DispositivoControlando
				<ParametroTipoAplicacaoVeiculo> dispositivoControlando, CancellationToken cancellationToken)
		{
			// No assigned sensor returns false, which makes Handle run Configurar.
			if (dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente is null)
				return false;

			// SensorPosicao
			var cstSensorPosicao = await bus.Send(new ObterSensorPosicao(solicitante,
					dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente), cancellationToken).NoSync();
			// The offset sent to the sensor on each axis is the realignment correction plus the
			// antenna offset, e.g. 0.5 m + 1.2 m = 1.7 m. A null antenna offset counts as 0. With
			// no parameters or no correction the axis is 0, and it is not sent (see below).
			var pos = new PositionUtm2D(
					new Length.Metre((dispositivoControlando.Parametros?.CorrecaoDeRealinhamentoX
							+ dispositivoControlando.Parametros?.DeslocamentoAntenaX.GetValueOrDefault()).GetValueOrDefault()),
					new Length.Metre((dispositivoControlando.Parametros?.CorrecaoDeRealinhamentoY
							+ dispositivoControlando.Parametros?.DeslocamentoAntenaY.GetValueOrDefault()).GetValueOrDefault()));
			// Type, frequency, both filters and minimum speed are copied from the fetched sensor,
			// so the offset is the only setting that changes.
			if (cstSensorPosicao.TryGetValue(out var sensor, out var avisoSP))
			{
				// If either correction is null, nothing is sent, yet the method still reports the
				// configuration as existing.
				if (dispositivoControlando.Parametros is not null &&
						dispositivoControlando.Parametros.CorrecaoDeRealinhamentoX is not null &&
						dispositivoControlando.Parametros.CorrecaoDeRealinhamentoY is not null)
				{
					await bus.Send(new ConfigurarSensorPosicao(dispositivoControlando.Identidade.IdentidadeDispositivo,
							dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente,
							new ConfiguracaoSensorPosicao(sensor.Configuracao.Tipo,
									sensor.Configuracao.Frequencia,
									pos,
									sensor.Configuracao.FilterF, sensor.Configuracao.FilterK,
									sensor.Configuracao.VelocidadeMinima)), cancellationToken).NoSync();
				}
			}
			else
			{
				// The same component identity is tried as a precise sensor when the plain lookup
				// fails.
				var cstSensorPosicaoPreciso = await bus.Send(new ObterSensorPosicaoPreciso(solicitante,
					dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente), cancellationToken).NoSync();
				// Neither lookup succeeded, so the assignment counts as missing and Handle will
				// reconfigure.
				if (!cstSensorPosicaoPreciso.TryGetValue(out var sensorP, out var avisoSPP))
					return false;

				if (dispositivoControlando.Parametros is not null &&
					dispositivoControlando.Parametros.CorrecaoDeRealinhamentoX is not null &&
					dispositivoControlando.Parametros.CorrecaoDeRealinhamentoY is not null)
				{
					await bus.Send(new ConfigurarSensorPosicaoPreciso(dispositivoControlando.Identidade.IdentidadeDispositivo,
							dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente,
							new ConfiguracaoSensorPosicaoPreciso(sensorP.Configuracao.Tipo,
									sensorP.Configuracao.Frequencia,
									pos,
									sensorP.Configuracao.FilterF, sensorP.Configuracao.FilterK,
									sensorP.Configuracao.VelocidadeMinima)), cancellationToken).NoSync();
				}
			}

			// True even when no offset was sent, because the sensor exists.
			return true;
		}

		/// <summary>
		/// Assigns the device a position sensor found on its microcontroller, preferring precise
		/// sensors over plain ones, and pushes the realignment correction to it. Returns false only
		/// when neither list yields a sensor.
		/// </summary>
		private async Task<bool> Configurar(IdentidadeDispositivo solicitante, DispositivoControlando
				<ParametroTipoAplicacaoVeiculo> dispositivoControlando, CancellationToken cancellationToken)
		{
			// The microcontroller identity, found from the device's electronics, scopes both
			// sensor listings below.
			var identidadeMicrocontrolador = await ServicoSessaoDeTrabalho.ObterMicrocontrolador(bus, solicitante,
					dispositivoControlando.IdentidadeEletronica, cancellationToken).NoSync();

			// SensorPosicaoPreciso
			var cstSensoresPosicaoPreciso = await bus.Send(new ObterTodosSensoresPosicaoPreciso(solicitante,
					identidadeMicrocontrolador), cancellationToken).NoSync();
			// An empty precise list is treated the same as a failed query and falls through to
			// plain sensors.
			if (cstSensoresPosicaoPreciso.TryGetValue(out var sensoresPosicaoPreciso, out var avisoSP) &&
					sensoresPosicaoPreciso.Length > 0)
			{
				// Only the first sensor is used; with several sensors listed, the others are
				// ignored.
				dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente =
						sensoresPosicaoPreciso[0].Identidade;

				if (dispositivoControlando.Parametros is not null &&
						dispositivoControlando.Parametros.CorrecaoDeRealinhamentoX is not null &&
						dispositivoControlando.Parametros.CorrecaoDeRealinhamentoY is not null)
				{
					// Unlike ChecarConfiguracao, this first setup sends only the realignment
					// correction as the offset, without adding the antenna offset.
					await bus.Send(new ConfigurarSensorPosicaoPreciso(dispositivoControlando.Identidade.IdentidadeDispositivo,
							dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente,
							new ConfiguracaoSensorPosicaoPreciso(sensoresPosicaoPreciso[0].Configuracao.Tipo,
									sensoresPosicaoPreciso[0].Configuracao.Frequencia,
									new PositionUtm2D(new Length.Metre((double)dispositivoControlando.Parametros.CorrecaoDeRealinhamentoX),
											new Length.Metre((double)dispositivoControlando.Parametros.CorrecaoDeRealinhamentoY)),
									sensoresPosicaoPreciso[0].Configuracao.FilterF, sensoresPosicaoPreciso[0].Configuracao.FilterK,
									sensoresPosicaoPreciso[0].Configuracao.VelocidadeMinima)), cancellationToken).NoSync();
				}

			}
			else
			{
				// SensorPosicao
				var cstSensoresPosicao = await bus.Send(new ObterTodosSensoresPosicao(solicitante,
						identidadeMicrocontrolador), cancellationToken).NoSync();
				// If this query also fails or returns an empty list, the method returns false and
				// Handle stops with ConfiguracaoNaoRealizada.
				if (cstSensoresPosicao.TryGetValue(out var sensoresPosicao, out var avisoSp) &&
						sensoresPosicao.Length > 0)
				{
					// The first plain sensor is assigned, with the same first-element rule as the
					// precise branch.
					dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente =
							sensoresPosicao[0].Identidade;

					if (dispositivoControlando.Parametros is not null &&
							dispositivoControlando.Parametros.CorrecaoDeRealinhamentoX is not null &&
							dispositivoControlando.Parametros.CorrecaoDeRealinhamentoY is not null)
					{
						// The offset here is the raw correction; for example, corrections of 0.5 m
						// and -0.2 m are sent unchanged as the position pair.
						await bus.Send(new ConfigurarSensorPosicao(dispositivoControlando.Identidade.IdentidadeDispositivo,
								dispositivoControlando.ComponenteTeoricoSensorPosicao.IdentidadeComponente,
								new ConfiguracaoSensorPosicao(sensoresPosicao[0].Configuracao.Tipo,
										sensoresPosicao[0].Configuracao.Frequencia,
										new PositionUtm2D(new Length.Metre((double)dispositivoControlando.Parametros.CorrecaoDeRealinhamentoX),
												new Length.Metre((double)dispositivoControlando.Parametros.CorrecaoDeRealinhamentoY)),
										sensoresPosicao[0].Configuracao.FilterF, sensoresPosicao[0].Configuracao.FilterK,
										sensoresPosicao[0].Configuracao.VelocidadeMinima)), cancellationToken).NoSync();
					}
				}
				else
					return false;
			}
			// Reached whenever a sensor identity was assigned, whether or not an offset was sent.
			return true;
		}
	}
}
