// The host's part: compose the container, register a device with a position sensor on the stand-ins,
// then start its guidance controller, create an AB line and read the command back.
using Microsoft.Extensions.DependencyInjection;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Controladores.CasosDeUso.Veiculo.DependencyInversion;
using Solribex.Maquina.Controladores.Mensagens.Controladores;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ComandoVeiculoGuiaEspecifico;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoGuia;
using Solribex.Maquina.Controladores.Modelo.DependencyInversion;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Stubs;

// Build registers Bus as a singleton ahead of the three builders' registrations, so the next line
// can resolve it; every registration is added as a singleton, so each later GetRequiredService
// call returns the same instance.
var provider = ImmutableContainerBuilder.Build(new ControladorCasosDeUsoVeiculo(), new ControladorModeloVeiculo(), new ControladorStubs());
var bus = provider.GetRequiredService<Bus>();
var cancellationToken = CancellationToken.None;

var dispositivo = new IdentidadeDispositivo(Guid.NewGuid());
var microcontrolador = new IdentidadeMicrocontrolador(Guid.NewGuid());
// The device is registered with an electronic identity and the microcontroller, and the sensor
// below is added under that same microcontroller.
provider.GetRequiredService<ServidorCadastro>().RegistrarDispositivo(dispositivo, new IdentidadeEletronica(Guid.NewGuid()), microcontrolador);
// Deslocamento is (0 m, 0 m), so this sensor applies no offset to the positions it reports.
provider.GetRequiredService<DispositivoSensoresPosicao>().AdicionarSensor(microcontrolador, new SensorPosicao(new IdentidadeComponente(Guid.NewGuid()),
    new ConfiguracaoSensorPosicao(1, 10, new PositionUtm2D(new Metre(0), new Metre(0)), 0.5, 0.5, 0.1)));

// The device is both requester and target; the reply is an AvisosVeiculoGuia, and warnings passed
// through from the controller or the registry keep their own names.
var iniciado = await bus.Send(new IniciarControlador<AvisosVeiculoGuia>(dispositivo, dispositivo, Guid.NewGuid(), false), cancellationToken).NoSync();
Console.WriteLine($"IniciarControlador: {iniciado.Name}");

// The same key RepositorioDispositivoControlandoVeiculo builds: vehicle application type 1 and
// Guia, whose byte value is 1.
var identidade = new IdentidadeDispositivoControlando(dispositivo,
    new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, (byte)IdentidadeTipoControladorVeiculo.Guia));
// A 100 m line from (0, 0) due north to (0, 100).
var linhaAb = new GeoPolyLine2D("AB 1", [new Position2D(0, 0), new Position2D(0, 100)]);
var criada = await bus.Send(new ComandoVeiculoCriarLinhaAb(identidade, linhaAb), cancellationToken).NoSync();
Console.WriteLine($"ComandoVeiculoCriarLinhaAb: {criada.Name}");

var comando = await bus.Send(new ObterComandoControlador<ComandoVeiculoGuia>(dispositivo), cancellationToken).NoSync();
// When LinhaAb is null, both its name and the ?? [] fallback print as empty text, leaving only the
// label.
if (comando.TryGetValue(out var comandoVeiculoGuia, out var aviso))
    Console.WriteLine($"Linha AB lida: {comandoVeiculoGuia.LinhaAb?.Nome} {string.Join(" ", comandoVeiculoGuia.LinhaAb?.Pontos ?? [])}");
else
    Console.WriteLine($"ObterComandoControlador: {aviso.Name}");

// Each Send awaits event delivery before it returns, so whatever the earlier commands published
// has already reached its subscribers here.
foreach (var evento in provider.GetRequiredService<DispositivoExibicao>().Eventos(dispositivo))
    Console.WriteLine($"Evento recebido: {evento.GetType().Name}");
