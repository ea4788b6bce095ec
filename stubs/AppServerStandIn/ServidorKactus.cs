// Stand-in del servidor de aplicaciones Kactus: habla el framing net.tcp sobre un TcpListener y deja que el
// codificador binario de WCF lea y escriba los mensajes. Cada conexion es una sesion con su SesionKactus.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml;
using AppServerInterop.ServiceReference;

namespace AppServerStandIn
{
    public class ServidorKactus
    {
        const string Ns = "http://kactus";

        static readonly Dictionary<string, MethodInfo> operaciones = typeof(IAppServerWcf).GetMethods()
            .ToDictionary(m => m.GetCustomAttribute<OperationContractAttribute>().Action);

        readonly ConcurrentDictionary<TcpClient, bool> conexiones = new ConcurrentDictionary<TcpClient, bool>();
        TcpListener listener;

        public int Puerto { get; private set; }
        public string Usuario { get; }
        public string Clave { get; }

        /// <summary>Filas en memoria por proveedor, compartidas por todas las sesiones</summary>
        public ConcurrentDictionary<string, List<object>> Proveedores { get; } = new ConcurrentDictionary<string, List<object>>();

        /// <summary>Programas cuyas salidas se actualizaron (ActualizarSalidas)</summary>
        public ConcurrentQueue<string> Salidas { get; } = new ConcurrentQueue<string>();

        /// <summary>Espera antes de enviar cada respuesta, ya ejecutada la llamada (timeout del cliente)</summary>
        public TimeSpan Demora { get; set; }

        public ServidorKactus(int puerto, string usuario, string clave)
        {
            Puerto = puerto;
            Usuario = usuario;
            Clave = clave;
        }

        public void Iniciar()
        {
            listener = new TcpListener(IPAddress.Loopback, Puerto);
            listener.Start();
            Puerto = ((IPEndPoint)listener.LocalEndpoint).Port;
            TcpListener escucha = listener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient cliente = escucha.AcceptTcpClient();
                        conexiones[cliente] = true;
                        new Thread(() => Atender(cliente)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Cierra el listener y todas las conexiones abiertas (las sesiones se pierden)</summary>
        public void Detener()
        {
            listener.Stop();
            foreach (TcpClient cliente in conexiones.Keys)
                cliente.Close();
        }

        void Atender(TcpClient cliente)
        {
            MessageEncoder encoder = new BinaryMessageEncodingBindingElement().CreateMessageEncoderFactory().CreateSessionEncoder();
            BufferManager buffers = BufferManager.CreateBufferManager(0, int.MaxValue);
            SesionKactus sesion = new SesionKactus(this);
            try
            {
                Stream s = cliente.GetStream();
                while (true)
                {
                    switch (s.ReadByte())
                    {
                        case 0x00: Leer(s, 2); break;                   // version
                        // Mode and encoding bytes are ignored, and every connection is decoded as
                        // binary session encoding. A WCF host checks both and rejects values it
                        // does not support.
                        case 0x01: case 0x03: Leer(s, 1); break;        // modo, codificacion
                        // The via is read and dropped, so any service path is served. A WCF
                        // net.tcp host answers a via with no endpoint with a fault.
                        case 0x02: Leer(s, LeerTamano(s)); break;       // via
                        case 0x0C: s.WriteByte(0x0B); break;            // fin del preambulo
                        case 0x06:                                      // mensaje
                            Message respuesta = Despachar(sesion, encoder.ReadMessage(new ArraySegment<byte>(Leer(s, LeerTamano(s))), buffers));
                            Thread.Sleep(Demora);
                            ArraySegment<byte> datos = encoder.WriteMessage(respuesta, int.MaxValue, buffers);
                            s.WriteByte(0x06);
                            for (int n = datos.Count; ; n >>= 7)
                            {
                                if (n < 0x80) { s.WriteByte((byte)n); break; }
                                s.WriteByte((byte)(n | 0x80));
                            }
                            s.Write(datos.Array, datos.Offset, datos.Count);
                            break;
                        case 0x07: s.WriteByte(0x07); return;           // fin
                        default: return;
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                conexiones.TryRemove(cliente, out _);
                cliente.Close();
            }
        }

        static byte[] Leer(Stream s, int n)
        {
            byte[] b = new byte[n];
            for (int i = 0; i < n; )
            {
                int leidos = s.Read(b, i, n - i);
                if (leidos == 0) throw new IOException("Conexion cerrada");
                i += leidos;
            }
            return b;
        }

        static int LeerTamano(Stream s)
        {
            int tamano = 0;
            for (int corrimiento = 0; ; corrimiento += 7)
            {
                int b = Leer(s, 1)[0];
                tamano |= (b & 0x7F) << corrimiento;
                if (b < 0x80) return tamano;
            }
        }

        static DataContractSerializer Serializador(Type tipo, string nombre)
        {
            return new DataContractSerializer(tipo.IsByRef ? tipo.GetElementType() : tipo, nombre, Ns, new[] { typeof(object[]) });
        }

        /// <summary>Lee los parametros del mensaje, invoca la operacion en la sesion y arma la respuesta o el fault</summary>
        static Message Despachar(SesionKactus sesion, Message pedido)
        {
            MethodInfo metodo = operaciones[pedido.Headers.Action];
            ParameterInfo[] parametros = metodo.GetParameters();
            object[] args = new object[parametros.Length];
            XmlDictionaryReader reader = pedido.GetReaderAtBodyContents();
            reader.ReadStartElement(metodo.Name, Ns);
            foreach (ParameterInfo p in parametros)
                if (!p.IsOut)
                    args[p.Position] = Serializador(p.ParameterType, p.Name).ReadObject(reader);

            Message respuesta;
            try
            {
                object resultado = metodo.Invoke(sesion, args);
                respuesta = Message.CreateMessage(pedido.Version, metodo.GetCustomAttribute<OperationContractAttribute>().ReplyAction,
                                                  new Cuerpo(metodo, resultado, args));
            }
            catch (TargetInvocationException e)
            {
                // Any exception's message goes into the fault. A default WCF service sends it only
                // for a FaultException and a generic text otherwise.
                respuesta = Message.CreateMessage(pedido.Version, new FaultCode("Receiver"), e.InnerException.Message,
                                                  "http://www.w3.org/2005/08/addressing/soap/fault");
            }
            respuesta.Headers.RelatesTo = pedido.Headers.MessageId;
            return respuesta;
        }

        /// <summary>Cuerpo de la respuesta: OpResult (si no es void) y luego cada parametro ref y out</summary>
        class Cuerpo : BodyWriter
        {
            readonly MethodInfo metodo;
            readonly object resultado;
            readonly object[] args;

            public Cuerpo(MethodInfo metodo, object resultado, object[] args) : base(true)
            {
                this.metodo = metodo;
                this.resultado = resultado;
                this.args = args;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                writer.WriteStartElement(metodo.Name + "Response", Ns);
                if (metodo.ReturnType != typeof(void))
                    Serializador(metodo.ReturnType, metodo.Name + "Result").WriteObject(writer, resultado);
                foreach (ParameterInfo p in metodo.GetParameters())
                    if (p.ParameterType.IsByRef)
                        Serializador(p.ParameterType, p.Name).WriteObject(writer, args[p.Position]);
                writer.WriteEndElement();
            }
        }
    }
}
