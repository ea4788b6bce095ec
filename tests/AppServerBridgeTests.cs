/*
 * Drives AppServerBridge, through its own methods and through its Midas.IAppServer view, against a
 * ServidorKactus on a loopback port the OS picks, and checks return values, by-ref outputs and the
 * server's in-memory state. xUnit builds a new instance, and so a new server and bridge, for each
 * test, and calls Dispose after it, which stops that server. Most tests log in first through
 * Login, because a server session rejects every other call until ProgramLogin succeeds. Server
 * faults and client-side exceptions are expected to reach the caller as COMException, whose
 * message is either the fault text or starts with the .NET exception type name.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServerInterop;
using AppServerStandIn;
using Xunit;

namespace AppServerInterop.Tests
{
    /// <summary>
    /// Cada trabajo por AppServerBridge, como lo llama un cliente Delphi, contra el stand-in Kactus en 127.0.0.1
    /// </summary>
    public class AppServerBridgeTests : IDisposable
    {
        /// <summary>
        /// ServidorKactus reads the via path from the framing and discards it, so this name only
        /// shapes the URI the bridge builds.
        /// </summary>
        const string Servicio = "KNMRRuCCWCF";
        /// <summary>
        /// Port 0 makes the OS choose a free port; Iniciar stores the real one in Puerto. "usuario"
        /// and "clave" are the only credentials this server accepts.
        /// </summary>
        readonly ServidorKactus servidor = new ServidorKactus(0, "usuario", "clave");
        readonly AppServerBridge bridge = new AppServerBridge();
        /// <summary>
        /// The same object as bridge, assigned in the constructor; the assignment compiles only
        /// because AppServerBridge implements Midas.IAppServer.
        /// </summary>
        readonly Midas.IAppServer midas;

        public AppServerBridgeTests()
        {
            // Must run before Direccion is read, since Puerto stays 0 until the listener is bound.
            servidor.Iniciar();
            midas = bridge;
        }

        public void Dispose()
        {
            servidor.Detener();
        }

        /// <summary>
        /// Read on every use. A later Iniciar on the same server rebinds the port saved in Puerto,
        /// so the address stays valid across restarts.
        /// </summary>
        string Direccion => "127.0.0.1:" + servidor.Puerto;

        /// <summary>
        /// Points the bridge at the server before each login and sends user and password as a
        /// two-element array. Success returns 0 and failure returns 1, as the tests below expect.
        /// </summary>
        int Login(string clave, out object salida, out string error)
        {
            bridge.Set_Appserver(Direccion, Servicio);
            return bridge.ProgramLogin(new object[] { "usuario", clave }, out salida, out error);
        }

        void Login()
        {
            Assert.Equal(0, Login("clave", out _, out _));
        }

        /// <summary>
        /// AS_ApplyUpdates on the server appends each element of the delta array to the shared list
        /// for "Habitaciones". After this call the list holds two rows.
        /// </summary>
        void AgregarFilas()
        {
            object owner = null;
            midas.AS_ApplyUpdates("Habitaciones", new object[] { new object[] { 101, "Simple" }, new object[] { 102, "Doble" } }, 0, out _, ref owner);
        }

        /// <summary>El servidor ejecuta cada llamada pero responde despues del timeout del canal</summary>
        void ResponderTarde()
        {
            servidor.Demora = TimeSpan.FromSeconds(2);
            // Reads the bridge's private field "com" by reflection, so renaming that field breaks
            // these tests. The 1 s OperationTimeout is shorter than the 2 s Demora set above, so
            // the reply arrives too late.
            object canal = typeof(AppServerBridge).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bridge);
            ((IContextChannel)canal).OperationTimeout = TimeSpan.FromSeconds(1);
        }

        [Fact]
        public void Conectar_y_login()
        {
            Assert.Equal(0, Login("clave", out object salida, out string error));
            // On success the server returns the user name as pDataOUT, and the bridge is expected
            // to pass it through unchanged.
            Assert.Equal(new object[] { "usuario" }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void Login_rechazado_y_sin_servidor()
        {
            Assert.Equal(1, Login("otra", out _, out string error));
            Assert.Equal("Usuario o clave invalidos: usuario", error);

            // With the listener stopped, ProgramLogin is still expected to return 0, with salida
            // set to the integer 0. Only the error text, which names the address, shows the
            // failure.
            servidor.Detener();
            Assert.Equal(0, Login("clave", out object salida, out error));
            Assert.Equal(0, salida);
            Assert.Contains("127.0.0.1", error);
        }

        [Fact]
        public void AS_ApplyUpdates_devuelve_DBNull()
        {
            Login();
            object owner = null;
            object r = midas.AS_ApplyUpdates("Habitaciones", new object[] { new object[] { 101, "Simple" } }, 0, out int errores, ref owner);
            // The server returns null, and the bridge is expected to turn it into DBNull.Value.
            Assert.Equal(DBNull.Value, r);
            Assert.Equal(0, errores);
            Assert.Single(servidor.Proveedores["Habitaciones"]);

            // un timeout con el delta ya aplicado no lo envia de nuevo
            ResponderTarde();
            // The timeout is expected to arrive wrapped in a COMException whose message starts
            // with the exception type name.
            Assert.StartsWith("System.TimeoutException", Assert.Throws<COMException>(
                () => midas.AS_ApplyUpdates("Habitaciones", new object[] { new object[] { 102, "Doble" } }, 0, out _, ref owner)).Message);
            // The count is 2: the first row plus the one the server applied before the late reply.
            // A resend would make it 3.
            Assert.Equal(2, servidor.Proveedores["Habitaciones"].Count);
        }

        [Fact]
        public void AS_GetRecords_lee_las_filas()
        {
            Login();
            AgregarFilas();
            object parametros = new object[] { "p1" }, owner = null;
            object r = midas.AS_GetRecords("Habitaciones", -1, out int cuantos, 0, null, ref parametros, ref owner);
            Assert.Equal(new object[] { new object[] { 101, "Simple" }, new object[] { 102, "Doble" } }, r);
            Assert.Equal(2, cuantos);
            // The server copies Params into OwnerData. The bridge is expected to return "" in
            // parametros rather than the array the server echoed back.
            Assert.Equal("", parametros);
            Assert.Equal(new object[] { "p1" }, owner);

            // A Count of 1 takes only the first stored row, while -1 takes all of them.
            r = midas.AS_GetRecords("Habitaciones", 1, out cuantos, 0, "", ref parametros, ref owner);
            Assert.Equal(new object[] { new object[] { 101, "Simple" } }, r);
        }

        [Fact]
        public void DBNull_llega_al_servidor_como_cadena_vacia()
        {
            Login();
            AgregarFilas();
            object parametros = DBNull.Value, owner = null;
            midas.AS_GetRecords("Habitaciones", -1, out _, 0, "", ref parametros, ref owner);
            // The server copied Params into OwnerData, so {""} is what the bridge sent in place of
            // DBNull.
            Assert.Equal(new object[] { "" }, owner);

            // AS_DataRequest on the server returns {ProviderName, Data}, which shows that DBNull
            // as Data is also sent as {""}.
            Assert.Equal(new object[] { "Prov", new object[] { "" } }, midas.AS_DataRequest("Prov", DBNull.Value));
        }

        [Fact]
        public void AS_Execute()
        {
            Login();
            object parametros = new object[] { 1 }, owner = null;
            midas.AS_Execute("Prov", "UPDATE X", ref parametros, ref owner);
            // The server's AS_Execute packs provider, command text and Params into OwnerData,
            // which is the only output checked here.
            Assert.Equal(new object[] { "Prov", "UPDATE X", new object[] { 1 } }, owner);
        }

        [Fact]
        public void AS_GetProviderNames()
        {
            Login();
            AgregarFilas();
            // The server sorts provider names and joins them with commas. This fresh server holds
            // one provider, so the result is the bare name.
            Assert.Equal("Habitaciones", midas.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams()
        {
            Login();
            object owner = "dueno";
            // The server returns {ProviderName, OwnerData}, so the ref value "dueno" travels to
            // the server.
            Assert.Equal(new object[] { "Prov", "dueno" }, midas.AS_GetParams("Prov", ref owner));
        }

        [Fact]
        public void AS_DataRequest()
        {
            Login();
            Assert.Equal(new object[] { "Prov", new object[] { "a", 2 } }, midas.AS_DataRequest("Prov", new object[] { "a", 2 }));
        }

        [Fact]
        public void AS_RowRequest()
        {
            Login();
            object owner = null;
            Assert.Equal(new object[] { "Prov", "fila", 3 }, midas.AS_RowRequest("Prov", "fila", 3, ref owner));
        }

        [Fact]
        public void Generic()
        {
            Login();
            // The server echoes the input as pDataOUT and returns its length, here 2.
            Assert.Equal(2, bridge.Generic(new object[] { "a", 1 }, out object salida));
            Assert.Equal(new object[] { "a", 1 }, salida);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Login();
            // The server uses DateTime.Now on the same machine, so a one-minute window either side
            // is enough.
            Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Login();
            bridge.ActualizarSalidas("PRG01");
            // Salidas queues every program code the server receives, in arrival order.
            Assert.Equal(new[] { "PRG01" }, servidor.Salidas);
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Login();
            bridge.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "par", "A", "U1", out object salida);
            Assert.Equal(new object[] { new object[] { "PRG01" }, "par", "A", "U1" }, salida);
        }

        [Fact]
        public void GenerarRMT()
        {
            Login();
            // The server returns the input array's length: three elements give 3.
            Assert.Equal(3, bridge.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void AsignaEmpresa_y_EjecutarSQL()
        {
            Login();
            bridge.AsignaEmpresa(new object[] { "EMP1" });
            // AsignaEmpresa stored "EMP1" in this session, and EjecutarSQL puts it in front of the
            // input. It returns the input length, 1.
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out object salida, out string error));
            Assert.Equal(new object[] { "EMP1", "SELECT 1" }, salida);
            Assert.Equal("", error);

            // un timeout con la sentencia ya ejecutada no la ejecuta de nuevo
            ResponderTarde();
            Assert.StartsWith("System.TimeoutException", Assert.Throws<COMException>(
                () => bridge.EjecutarSQL(new object[] { "INSERT X" }, out _, out _)).Message);
        }

        [Fact]
        public void Reconexion_tras_caida_de_la_sesion()
        {
            Login();
            AgregarFilas();
            // Restarting closes the bridge's connection and drops its SesionKactus. Proveedores
            // belongs to the server object, so the two rows survive.
            servidor.Detener();
            servidor.Iniciar();

            object parametros = DBNull.Value, owner = null;
            // The new session rejects calls until a login, so success here means the bridge logged
            // in again by itself on the new connection.
            Assert.Equal(2, ((object[])midas.AS_GetRecords("Habitaciones", -1, out _, 0, "", ref parametros, ref owner)).Length);
            servidor.Detener();
            servidor.Iniciar();
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out object salida, out _));
            // The first element is null because company is per session and this new session never
            // received AsignaEmpresa.
            Assert.Equal(new object[] { null, "SELECT 1" }, salida);
            servidor.Detener();
            servidor.Iniciar();
            // After this third drop, the call is expected to fail with a COMException ending in
            // that text instead of reconnecting.
            Assert.EndsWith("ingrese nuevamente", Assert.Throws<COMException>(() => bridge.Generic(new object[] { "a" }, out _)).Message);

            servidor.Detener();
            // Same port but a new password, so the automatic login with the saved "clave" is
            // rejected. The server's error text becomes the COMException message.
            ServidorKactus otro = new ServidorKactus(servidor.Puerto, "usuario", "nueva");
            otro.Iniciar();
            try
            {
                COMException e = Assert.Throws<COMException>(() => midas.AS_GetProviderNames());
                Assert.Equal("Usuario o clave invalidos: usuario", e.Message);
            }
            finally
            {
                otro.Detener();
            }
        }

        [Fact]
        public void Fault_llega_como_COMException()
        {
            bridge.Set_Appserver(Direccion, Servicio);
            // No login has happened yet, so Validar's fault text is expected verbatim as the
            // COMException message.
            Assert.Equal("Sesion sin login: ejecute ProgramLogin", Assert.Throws<COMException>(() => bridge.Generic(new object[] { 1 }, out _)).Message);
            Assert.Equal(0, bridge.ProgramLogin(new object[] { "usuario", "clave" }, out _, out _));
            object parametros = "", owner = null;
            // AS_GetRecords faults for a provider that was never filled by AS_ApplyUpdates.
            Assert.Equal("Proveedor desconocido: Nada",
                         Assert.Throws<COMException>(() => midas.AS_GetRecords("Nada", -1, out _, 0, "", ref parametros, ref owner)).Message);
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            Login();
            bridge.Dispose();
            // After Dispose, calls are expected to fail with an ObjectDisposedException reported
            // through COMException.
            Assert.StartsWith("System.ObjectDisposedException", Assert.Throws<COMException>(() => bridge.GenerarRMT(new object[] { 1 })).Message);
        }
    }
}
