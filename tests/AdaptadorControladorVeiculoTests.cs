/*
 * Checks that a ComandoVeiculo passes its AB line, guide lines and border unchanged into the
 * models built from its guide and pilot data. Its none data equals a ComandoVeiculoNenhum made
 * from the same three values, yet it builds a model with all three null.
 */
using Solribex.Maquina.Controladores.CasosDeUso.Veiculo;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.ControlandoVeiculoNenhum;
using Solribex.Maquina.Controladores.Modelo.AgregadoControladoresEspecificos;
using Solribex.Mathematics.Model.Geographic;

namespace Tests;

public class AdaptadorControladorVeiculoTests
{
    [Fact]
    public void GuiaEPilotoMantemOsValoresNaIdaEVoltaENenhumVoltaVazio()
    {
        var linhaAb = new GeoPolyLine2D("AB", [new(0, 0), new(0, 10)]);
        GeoPolyLine2D[] linhasGuia = [linhaAb];
        var bordadura = new GeoPolygon2D([new(0, 0), new(5, 0), new(5, 5)]);
        var comando = new ComandoVeiculo(linhaAb, linhasGuia, bordadura);

        foreach (var modelo in new[] { comando.CriarDadoVeiculoGuia().CriarModelo(), comando.CriarDadoVeiculoPiloto().CriarModelo() })
        {
            // Assert.Same requires the very same objects, so a model that held equal copies would
            // fail here.
            Assert.Same(linhaAb, modelo.LinhaAb);
            Assert.Same(linhasGuia, modelo.LinhasGuia);
            Assert.Same(bordadura, modelo.Bordadura);
        }
        var nenhum = comando.CriarDadoVeiculoNenhum();
        Assert.Equal(new ComandoVeiculoNenhum(linhaAb, linhasGuia, bordadura), nenhum);
        var vazio = nenhum.CriarModelo();
        Assert.Null(vazio.LinhaAb);
        Assert.Null(vazio.LinhasGuia);
        Assert.Null(vazio.Bordadura);
    }
}
