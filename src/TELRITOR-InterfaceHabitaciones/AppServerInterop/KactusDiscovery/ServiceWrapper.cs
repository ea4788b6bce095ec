using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal WCF (net.tcp, sin seguridad) hacia el servidor de aplicaciones Kactus.
    /// Una libreria COM no tiene archivo de configuracion propio: el endpoint se arma en codigo.
    /// </summary>
    /// <typeparam name="T">Contrato del servicio</typeparam>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Canal hacia el servicio; tambien es un IClientChannel
        /// </summary>
        public T Channel { get; private set; }

        /// <param name="pStDireccion">host:puerto del servidor</param>
        /// <param name="pStServicio">nombre del servicio (ruta)</param>
        public ServiceWrapper(string pStDireccion, string pStServicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                                                              new EndpointAddress("net.tcp://" + pStDireccion + "/" + pStServicio));
            Channel = factory.CreateChannel();
        }
    }
}
