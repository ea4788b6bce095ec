// Stand-in del servidor de aplicaciones Kactus: escucha en 127.0.0.1:<puerto> hasta que se presiona Enter.
using System;

namespace AppServerStandIn
{
    class Program
    {
        static void Main(string[] args)
        {
            ServidorKactus servidor = new ServidorKactus(int.Parse(args[0]), args[1], args[2]);
            servidor.Iniciar();
            Console.WriteLine("Stand-in Kactus listo en net.tcp://127.0.0.1:" + servidor.Puerto + "/ (Enter para terminar)");
            Console.ReadLine();
            servidor.Detener();
        }
    }
}
