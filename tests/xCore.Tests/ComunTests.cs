using System.Drawing;
using Xunit;
using xCore;

namespace xCore.Tests
{
    public class ComunTests
    {
        [Fact]
        public void CeroPaderRellenaConCeros()
        {
            Assert.Equal("00000000000000000006", xComun.ceroPader("6", 20));
        }
    }
}
