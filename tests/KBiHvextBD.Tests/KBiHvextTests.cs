using System.Runtime.InteropServices;
using KBiHvextBD;
using Xunit;

namespace KBiHvextBD.Tests
{
    public class KBiHvextTests
    {
        [Fact]
        public void CallsBeforeSetAppserverFail()
        {
            var client = new KBiHvext();
            Assert.Throws<COMException>(() => ((IKBiHvext)client).BuscarFechaServidor());
            Assert.Throws<COMException>(() => ((Midas.IAppServer)client).AS_GetProviderNames());
        }
    }
}
