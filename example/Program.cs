// Ejemplo: hace la parte del cliente Delphi que carga AppServerBridge por COM.
// dotnet run --project example -- <host:puerto> <servicio> <usuario> <clave> <proveedor> <fila>...
using System;
using System.Linq;
using AppServerInterop;

namespace Ejemplo
{
    class Program
    {
        static int Main(string[] args)
        {
            AppServerBridge bridge = new AppServerBridge();
            bridge.Set_Appserver(args[0], args[1]);
            if (bridge.ProgramLogin(new object[] { args[2], args[3] }, out _, out string error) != 0)
            {
                Console.WriteLine(error);
                return 1;
            }

            // cada fila es un argumento, sus campos separados por ';'
            Midas.IAppServer midas = bridge;
            // DBNull is passed as Params. The tests show it reaching the server as an empty
            // string.
            object owner = null, parametros = DBNull.Value;
            // Every field stays a string: "101;Simple" gives { "101", "Simple" }.
            object[] filas = args.Skip(5).Select(f => (object)f.Split(';').ToArray<object>()).ToArray();
            midas.AS_ApplyUpdates(args[4], filas, 0, out _, ref owner);
            // A Count of -1 asks for every row of the provider.
            foreach (object[] fila in (object[])midas.AS_GetRecords(args[4], -1, out _, 0, "", ref parametros, ref owner))
                Console.WriteLine(string.Join(";", fila));

            Console.WriteLine("Fecha del servidor: " + bridge.BuscarFechaServidor());
            bridge.Dispose();
            return 0;
        }
    }
}
