using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;

namespace Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores;

/// <summary>
/// Asks the registry which microcontroller the electronics unit belongs to.
/// </summary>
public sealed record ObterMicrocontrolador(IdentidadeDispositivo Solicitante, IdentidadeEletronica IdentidadeEletronica) : Query<IdentidadeMicrocontrolador>;
