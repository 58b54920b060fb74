using Xunit;

namespace TELTELIN.Tests
{
    /// <summary>
    /// Job 1: the program starts with the saved connection string and Init loads system row 1.
    /// </summary>
    [Collection("Programa")]
    public class ProgramaTests
    {
        private readonly Programa programa;

        public ProgramaTests(Programa programa) { this.programa = programa; }

        [Fact]
        public void InitCargaSucursalYTipoDeTerminal()
        {
            Assert.Equal("Sucursal Centro", programa.Texto("sucursalLabel"));
            Assert.Equal("Cliente", programa.Texto("tipoTerminalLabel"));
            Assert.NotNull(programa.Campo("_almacenService"));
            Assert.NotNull(programa.Campo("sqlSync"));
        }
    }
}
