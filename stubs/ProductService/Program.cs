// Stand-in for the product web service (ProductService.asmx), which cannot be had here. It answers
// the SOAP 1.1 calls that ServiceAgent makes on this platform (the Insecure* operations of
// ProductServiceProxy), serves the update packages for download and, as a licence server stand-in,
// always refuses activation and validity checks.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace LorroMex.PelveLix.Client.Stubs
{
	/// <summary>
	/// Listens on 127.0.0.1 and answers the product service's SOAP calls and package downloads.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Namespace of the operations, their parameters and results (ProductServiceProxy).
		/// </summary>
		private const string ServiceNamespace = "https://www.vendor.example/services/";

		/// <summary>
		/// Namespace of the error detail that ServiceAgent reads (its SERVICE_NAMESPACE).
		/// </summary>
		private const string ErrorNamespace = "https://www.productservices.example/services/";

		/// <summary>
		/// SOAP 1.1 envelope namespace.
		/// </summary>
		private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

		/// <summary>
		/// Path of the SOAP endpoint.
		/// </summary>
		private const string ServicePath = "/services/ProductService.asmx";

		/// <summary>
		/// Path under which the update packages are downloaded.
		/// </summary>
		internal const string UpdatesPath = "/updates/";

		/// <summary>
		/// Error codes of ServiceAgent.ErrorCodes that this service answers with.
		/// </summary>
		private const int ErrorInvalidArgument = 1001;
		private const int ErrorActivationKeyNotFound = 1007;

		/// <summary>
		/// The update packages.
		/// </summary>
		private static UpdateCatalog _catalog;

		/// <summary>
		/// Serves until the process is stopped.
		/// </summary>
		/// <param name="args">The folder of update packages (default: the current folder) and the port (default: 8731).</param>
		/// <returns>1 when the folder does not exist; otherwise it does not return.</returns>
		private static int Main(string[] args)
		{
			string folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
			int port = args.Length > 1 ? Int32.Parse(args[1], CultureInfo.InvariantCulture) : 8731;
			if(!Directory.Exists(folder))
			{
				Console.Error.WriteLine("No folder of update packages: " + folder);
				return 1;
			}
			_catalog = new UpdateCatalog(folder);

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(String.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/", port));
			listener.Start();
			Console.WriteLine("Product service stand-in at http://127.0.0.1:{0}{1}, packages from {2}", port, ServicePath, folder);
			while(true)
			{
				ThreadPool.QueueUserWorkItem(Handle, listener.GetContext());
			}
		}

		/// <summary>
		/// Answers one request: a SOAP call, a package download, or 404.
		/// </summary>
		/// <param name="state">The HttpListenerContext.</param>
		private static void Handle(object state)
		{
			HttpListenerContext context = (HttpListenerContext) state;
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			try
			{
				if(request.HttpMethod == "POST" && String.Equals(path, ServicePath, StringComparison.OrdinalIgnoreCase))
				{
					AnswerSoap(context);
				}
				else if(request.HttpMethod == "GET" && path.StartsWith(UpdatesPath, StringComparison.OrdinalIgnoreCase))
				{
					SendPackage(context.Response, Uri.UnescapeDataString(path.Substring(UpdatesPath.Length)));
				}
				else
				{
					context.Response.StatusCode = 404;
				}
				Console.WriteLine("{0} {1} {2} -> {3}", request.HttpMethod, path, request.Headers["SOAPAction"], context.Response.StatusCode);
				context.Response.Close();
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex);
				context.Response.Abort();
			}
		}

		/// <summary>
		/// Answers a SOAP 1.1 call, named by its SOAPAction header.
		/// </summary>
		/// <param name="context">The request and its response.</param>
		private static void AnswerSoap(HttpListenerContext context)
		{
			string action = (context.Request.Headers["SOAPAction"] ?? String.Empty).Trim('"');
			string operation = action.StartsWith(ServiceNamespace, StringComparison.Ordinal) ? action.Substring(ServiceNamespace.Length) : action;
			try
			{
				XmlDocument envelope = new XmlDocument();
				envelope.XmlResolver = null;
				envelope.Load(context.Request.InputStream);
				XmlElement body = envelope.DocumentElement["Body", SoapNamespace];
				XmlElement call = (body == null) ? null : body[operation, ServiceNamespace];
				switch(operation)
				{
					case "InsecureCheckUpdates":
						SendResult(context.Response, operation, _catalog.CheckUpdates(Parameter(call, "checkUpdateRequestXml"), context.Request.Url.GetLeftPart(UriPartial.Authority)));
						break;
					case "InsecureActivate":
						Refuse(context.Response, Parameter(call, "activateRequestXml"));
						break;
					case "InsecureIsValid":
						Refuse(context.Response, Parameter(call, "isValidRequestXml"));
						break;
					case "InsecureSynchronizeExpireDate":
						Refuse(context.Response, Parameter(call, "synchronizeExpireDateRequestXml"));
						break;
					default:
						SendFault(context.Response, "Client", "Server did not recognize the value of HTTP Header SOAPAction: " + action + ".", 0);
						break;
				}
			}
			catch(Exception ex)
			{
				// A malformed request is the client's fault; anything else is the server's.
				bool isClient = ex is XmlException || ex is ArgumentException;
				SendFault(context.Response, isClient ? "Client" : "Server", ex.Message, isClient ? ErrorInvalidArgument : 0);
			}
		}

		/// <summary>
		/// Gets a string parameter of a call.
		/// </summary>
		/// <param name="call">The operation element, or null.</param>
		/// <param name="name">The parameter name.</param>
		/// <returns>The parameter's text.</returns>
		private static string Parameter(XmlElement call, string name)
		{
			XmlElement parameter = (call == null) ? null : call[name, ServiceNamespace];
			if(parameter == null || parameter.InnerText.Length == 0)
			{
				throw new ArgumentException("Parameter " + name + " is missing.");
			}
			return parameter.InnerText;
		}

		/// <summary>
		/// Refuses a licence request: this licence server knows no activation key.
		/// </summary>
		/// <param name="response">The response.</param>
		/// <param name="requestXml">The activation, validity or expiry request.</param>
		private static void Refuse(HttpListenerResponse response, string requestXml)
		{
			XmlDocument request = new XmlDocument();
			request.XmlResolver = null;
			request.LoadXml(requestXml);
			XmlNode key = request.SelectSingleNode("/*/*[local-name()='activationKey']");
			if(key == null || key.InnerText.Trim().Length == 0)
			{
				throw new ArgumentException("The activation key is missing.");
			}
			SendFault(response, "Client", "The activation key " + key.InnerText.Trim() + " was not found.", ErrorActivationKeyNotFound);
		}

		/// <summary>
		/// Sends the string result of an operation.
		/// </summary>
		/// <param name="response">The response.</param>
		/// <param name="operation">The operation name.</param>
		/// <param name="result">The result.</param>
		private static void SendResult(HttpListenerResponse response, string operation, string result)
		{
			SendEnvelope(response, 200, delegate(XmlWriter writer)
			{
				writer.WriteStartElement(operation + "Response", ServiceNamespace);
				writer.WriteElementString(operation + "Result", ServiceNamespace, result);
				writer.WriteEndElement();
			});
		}

		/// <summary>
		/// Sends a SOAP fault with, when a code is given, the error detail that ServiceAgent reads.
		/// </summary>
		/// <param name="response">The response.</param>
		/// <param name="faultCode">Client or Server.</param>
		/// <param name="message">The message.</param>
		/// <param name="code">The error code, or 0 for no detail.</param>
		private static void SendFault(HttpListenerResponse response, string faultCode, string message, int code)
		{
			SendEnvelope(response, 500, delegate(XmlWriter writer)
			{
				writer.WriteStartElement("Fault", SoapNamespace);
				writer.WriteElementString("faultcode", "soap:" + faultCode);
				writer.WriteElementString("faultstring", message);
				if(code != 0)
				{
					writer.WriteStartElement("detail");
					writer.WriteStartElement("error", ErrorNamespace);
					writer.WriteElementString("code", ErrorNamespace, code.ToString(CultureInfo.InvariantCulture));
					writer.WriteElementString("message", ErrorNamespace, message);
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			});
		}

		/// <summary>
		/// Sends a SOAP 1.1 envelope.
		/// </summary>
		/// <param name="response">The response.</param>
		/// <param name="status">The HTTP status: 200, or 500 for a fault.</param>
		/// <param name="writeBody">Writes the content of the body.</param>
		private static void SendEnvelope(HttpListenerResponse response, int status, Action<XmlWriter> writeBody)
		{
			MemoryStream buffer = new MemoryStream();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = new UTF8Encoding(false);
			using(XmlWriter writer = XmlWriter.Create(buffer, settings))
			{
				writer.WriteStartElement("soap", "Envelope", SoapNamespace);
				writer.WriteStartElement("Body", SoapNamespace);
				writeBody(writer);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			response.StatusCode = status;
			response.ContentType = "text/xml; charset=utf-8";
			response.ContentLength64 = buffer.Length;
			response.OutputStream.Write(buffer.GetBuffer(), 0, (int) buffer.Length);
		}

		/// <summary>
		/// Sends an update package, or 404 when the folder holds none of that name.
		/// </summary>
		/// <param name="response">The response.</param>
		/// <param name="name">The package's file name.</param>
		private static void SendPackage(HttpListenerResponse response, string name)
		{
			string file = _catalog.Find(name);
			if(file == null)
			{
				response.StatusCode = 404;
				return;
			}
			byte[] data = File.ReadAllBytes(file);
			response.ContentType = "application/zip";
			response.ContentLength64 = data.Length;
			response.OutputStream.Write(data, 0, data.Length);
		}
	}
}
