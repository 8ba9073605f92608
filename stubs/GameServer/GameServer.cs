// Stands in for the game's server host: answers IGameService as SOAP 1.1 over HTTP on 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using TelteZo.Server.Interfaces;

namespace TelteZo.Stubs.GameServer
{
    public class GameServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ContractNamespace = "http://tempuri.org/";
        private readonly HttpListener _listener = new HttpListener();

        private GameServer(int port)
        {
            Address = $"http://127.0.0.1:{port}/GameService.svc";
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "GameServer" }.Start();
        }

        public InMemoryGameService Service { get; } = new InMemoryGameService();

        /// <summary>
        /// The address for TELTEZO_SERVICE_ADDRESS.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Port 0 takes a free port.
        /// </summary>
        public static GameServer Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            return new GameServer(port);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Console.Error.WriteLine(e); }
            }
        }

        /// <summary>
        /// The body's first element names the operation and holds one element per parameter.
        /// </summary>
        private void Answer(HttpListenerContext context)
        {
            XElement reply;
            try
            {
                var request = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                var operation = typeof(IGameService).GetMethod(request.Name.LocalName);
                var arguments = operation.GetParameters()
                    .Select(p => new DataContractSerializer(p.ParameterType, p.Name, ContractNamespace).ReadObject(request.Element(XName.Get(p.Name, ContractNamespace)).CreateReader()))
                    .ToArray();
                reply = new XElement(XName.Get(operation.Name + "Response", ContractNamespace));
                lock (Service)
                {
                    var result = operation.Invoke(Service, arguments);
                    if (operation.ReturnType != typeof(void))
                    {
                        reply.Add(Serialize(operation.ReturnType, operation.Name + "Result", result));
                    }
                }
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                var error = e.InnerException ?? e;
                reply = new XElement(Soap + "Fault", new XElement("faultcode", "s:Server"), new XElement("faultstring", error.Message));
            }

            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", reply));
            var bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static XElement Serialize(Type type, string name, object value)
        {
            var document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                new DataContractSerializer(type, name, ContractNamespace).WriteObject(writer, value);
            }

            return document.Root;
        }
    }
}
