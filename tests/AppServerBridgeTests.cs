using System.Net;
using System.Net.Sockets;
using AppServerInterop;
using Xunit;

namespace AppServerInterop.Tests
{
    public class AppServerBridgeTests
    {
        static int PuertoLibre()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return puerto;
        }

        [Fact]
        public void ProgramLogin_sin_servidor_devuelve_0_y_el_error()
        {
            AppServerBridge bridge = new AppServerBridge();
            bridge.Set_Appserver("127.0.0.1:" + PuertoLibre(), "KNMRRuCCWCF");

            int r = bridge.ProgramLogin(new object[] { "usuario", "clave" }, out object salida, out string error);

            Assert.Equal(0, r);
            Assert.Equal(0, salida);
            Assert.Contains("127.0.0.1", error);
        }
    }
}
