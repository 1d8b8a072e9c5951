/*
 * Wraps a SOAP web service as a client class, so the rest of the program can call its operations
 * like local methods. Each operation has a blocking method built on Invoke, plus a Begin/End pair
 * built on BeginInvoke and EndInvoke. Every request argument and every reply is a plain string,
 * with request payloads passed as text the parameter names describe as XML. The proxy keeps no
 * state beyond the inherited URL and connection settings, so the caller must supply the token
 * argument on every call that takes one. Several operations exist twice, with and without a token,
 * and the two forms are told apart by MessageName and SOAP action.
 */
namespace LorroMex.PelveLix.Client.Engines
{
	using System.Diagnostics;
	using System.Xml.Serialization;
	using System;
	using System.Web.Services.Protocols;
	using System.Web.Services;
	using System.ComponentModel;

	/// <summary>
	/// DebuggerStepThrough makes the debugger step over these members; the binding attribute fixes
	/// the binding name and XML namespace that each method attribute below repeats.
	/// </summary>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="ProductServiceSoap", Namespace="https://www.vendor.example/services/")]
	public class ProductServiceProxy : System.Web.Services.Protocols.SoapHttpClientProtocol
	{
		
		/// <summary>
		/// Sets only the endpoint; timeouts, credentials and proxy settings stay at the inherited
		/// defaults until a caller changes them.
		/// </summary>
		public ProductServiceProxy()
		{
			// Callers who target another server assign Url after construction and before a call,
			// since each request reads the property when it is sent.
			this.Url = "https://www.vendor.example/Services/ProductService.asmx";
		}
		
		/// <summary>
		/// Document/literal, wrapped: the request body is one element named after the operation
		/// (here with no children), and the single result element of the reply is deserialized into
		/// a string.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/OpenSecureChannel", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string OpenSecureChannel()
		{
			// Invoke finds this method's SOAP metadata by the given name, sends the request and
			// blocks until the reply arrives; a SOAP fault surfaces as a SoapException instead of
			// a result.
			object[] results = this.Invoke("OpenSecureChannel", new object[0]);
			// Element 0 of the results holds the return value; if it is null, the cast yields null
			// rather than throwing.
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// Starts the same request without blocking; the callback runs on completion, and
		/// asyncState comes back through the returned IAsyncResult.
		/// </summary>
		public System.IAsyncResult BeginOpenSecureChannel(System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("OpenSecureChannel", new object[0], callback, asyncState);
		}
		
		/// <summary>
		/// Takes the IAsyncResult from BeginOpenSecureChannel; EndInvoke waits if the call is still
		/// running and rethrows here any failure from the request.
		/// </summary>
		public string EndOpenSecureChannel(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// The token and the client key text travel as two child elements of the wrapped request,
		/// in parameter order.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/ExchangePublicKey", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string ExchangePublicKey(string token, string clientPublicKey)
		{
			// The array order must match this method's parameter order, because Invoke maps array
			// items to the declared parameters by position; swapping them would send the key as
			// the token.
			object[] results = this.Invoke("ExchangePublicKey", new object[] {
						token,
						clientPublicKey});
			return ((string)(results[0]));
		}
		
		public System.IAsyncResult BeginExchangePublicKey(string token, string clientPublicKey, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("ExchangePublicKey", new object[] {
						token,
						clientPublicKey}, callback, asyncState);
		}
		
		public string EndExchangePublicKey(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// Same shape as ExchangePublicKey: a token plus a string that is forwarded as is, with no
		/// parsing or checking in the proxy.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/ExchangeSessionKey", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string ExchangeSessionKey(string token, string clientSessionKeyXml)
		{
			object[] results = this.Invoke("ExchangeSessionKey", new object[] {
						token,
						clientSessionKeyXml});
			return ((string)(results[0]));
		}
		
		public System.IAsyncResult BeginExchangeSessionKey(string token, string clientSessionKeyXml, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("ExchangeSessionKey", new object[] {
						token,
						clientSessionKeyXml}, callback, asyncState);
		}
		
		public string EndExchangeSessionKey(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// Token-taking form of Activate; the one-argument overload below reaches a different SOAP
		/// action and element names.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/Activate", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string Activate(string token, string activateRequestXml)
		{
			object[] results = this.Invoke("Activate", new object[] {
						token,
						activateRequestXml});
			return ((string)(results[0]));
		}
		
		public System.IAsyncResult BeginActivate(string token, string activateRequestXml, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("Activate", new object[] {
						token,
						activateRequestXml}, callback, asyncState);
		}
		
		public string EndActivate(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// Two C# methods share the name Activate, so MessageName "Activate1" gives this overload
		/// its own identity for Invoke, while RequestElementName and ResponseElementName keep the
		/// element names sent and read on the wire.
		/// </summary>
		[System.Web.Services.WebMethodAttribute(MessageName="Activate1")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/InsecureActivate", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestElementName="InsecureActivate", ResponseElementName="InsecureActivateResponse")]
		[return: System.Xml.Serialization.XmlElementAttribute("InsecureActivateResult")]
		public string Activate(string activateRequestXml)
		{
			// The name passed to Invoke is the MessageName, not the C# method name; passing
			// "Activate" would select the two-parameter operation's metadata instead.
			object[] results = this.Invoke("Activate1", new object[] {
						activateRequestXml});
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// The Begin and End names carry the 1 suffix because MessageName, not the C# overload,
		/// identifies this operation.
		/// </summary>
		public System.IAsyncResult BeginActivate1(string activateRequestXml, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("Activate1", new object[] {
						activateRequestXml}, callback, asyncState);
		}
		
		/// <summary>
		/// Reads the single result of the one-argument Activate call started by BeginActivate1.
		/// </summary>
		public string EndActivate1(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// Token-taking validity request; the token goes first, then the request text, matching the
		/// array in Invoke.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/IsValid", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string IsValid(string token, string isValidRequestXml)
		{
			object[] results = this.Invoke("IsValid", new object[] {
						token,
						isValidRequestXml});
			return ((string)(results[0]));
		}
		
		public System.IAsyncResult BeginIsValid(string token, string isValidRequestXml, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("IsValid", new object[] {
						token,
						isValidRequestXml}, callback, asyncState);
		}
		
		public string EndIsValid(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// Same overload pattern as the one-argument Activate: MessageName "IsValid1" separates it
		/// from the token form, and the element names are set explicitly.
		/// </summary>
		[System.Web.Services.WebMethodAttribute(MessageName="IsValid1")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/InsecureIsValid", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestElementName="InsecureIsValid", ResponseElementName="InsecureIsValidResponse")]
		[return: System.Xml.Serialization.XmlElementAttribute("InsecureIsValidResult")]
		public string IsValid(string isValidRequestXml)
		{
			// "IsValid1" must match the MessageName above, or Invoke resolves the other overload.
			object[] results = this.Invoke("IsValid1", new object[] {
						isValidRequestXml});
			return ((string)(results[0]));
		}
		
		public System.IAsyncResult BeginIsValid1(string isValidRequestXml, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("IsValid1", new object[] {
						isValidRequestXml}, callback, asyncState);
		}
		
		public string EndIsValid1(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// Token-taking form of the expiry synchronization request; both strings are forwarded
		/// unchanged.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/SynchronizeExpireDate", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string SynchronizeExpireDate(string token, string synchronizeExpireDateRequestXml)
		{
			object[] results = this.Invoke("SynchronizeExpireDate", new object[] {
						token,
						synchronizeExpireDateRequestXml});
			return ((string)(results[0]));
		}
		
		public System.IAsyncResult BeginSynchronizeExpireDate(string token, string synchronizeExpireDateRequestXml, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("SynchronizeExpireDate", new object[] {
						token,
						synchronizeExpireDateRequestXml}, callback, asyncState);
		}
		
		public string EndSynchronizeExpireDate(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// One-argument overload, reached through MessageName "SynchronizeExpireDate1" and its own
		/// request and response element names.
		/// </summary>
		[System.Web.Services.WebMethodAttribute(MessageName="SynchronizeExpireDate1")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/InsecureSynchronizeExpireDate", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestElementName="InsecureSynchronizeExpireDate", ResponseElementName="InsecureSynchronizeExpireDateResponse")]
		[return: System.Xml.Serialization.XmlElementAttribute("InsecureSynchronizeExpireDateResult")]
		public string SynchronizeExpireDate(string synchronizeExpireDateRequestXml)
		{
			// The dispatch name here must match the MessageName on this method, not the shared C#
			// name.
			object[] results = this.Invoke("SynchronizeExpireDate1", new object[] {
						synchronizeExpireDateRequestXml});
			return ((string)(results[0]));
		}
		
		public System.IAsyncResult BeginSynchronizeExpireDate1(string synchronizeExpireDateRequestXml, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("SynchronizeExpireDate1", new object[] {
						synchronizeExpireDateRequestXml}, callback, asyncState);
		}
		
		public string EndSynchronizeExpireDate1(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// Token-taking update check; the result string is returned without interpretation.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/CheckUpdates", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public string CheckUpdates(string token, string checkUpdateRequestXml)
		{
			object[] results = this.Invoke("CheckUpdates", new object[] {
						token,
						checkUpdateRequestXml});
			return ((string)(results[0]));
		}
		
		public System.IAsyncResult BeginCheckUpdates(string token, string checkUpdateRequestXml, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("CheckUpdates", new object[] {
						token,
						checkUpdateRequestXml}, callback, asyncState);
		}
		
		public string EndCheckUpdates(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// The attributes appear in a different order from the other overloads, which has no
		/// effect; MessageName still makes "CheckUpdates1" the name Invoke uses.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/InsecureCheckUpdates", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestElementName="InsecureCheckUpdates", ResponseElementName="InsecureCheckUpdatesResponse")]
		[System.Web.Services.WebMethodAttribute(MessageName="CheckUpdates1")]
		[return: System.Xml.Serialization.XmlElementAttribute("InsecureCheckUpdatesResult")]
		public string CheckUpdates(string checkUpdateRequestXml)
		{
			// Dispatches through "CheckUpdates1"; the C# name CheckUpdates alone would not tell
			// the two overloads apart.
			object[] results = this.Invoke("CheckUpdates1", new object[] {
						checkUpdateRequestXml});
			return ((string)(results[0]));
		}
		
		public System.IAsyncResult BeginCheckUpdates1(string checkUpdateRequestXml, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("CheckUpdates1", new object[] {
						checkUpdateRequestXml}, callback, asyncState);
		}
		
		public string EndCheckUpdates1(System.IAsyncResult asyncResult)
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((string)(results[0]));
		}
		
		/// <summary>
		/// The only operation with no result: the method returns nothing once the reply has been
		/// received.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://www.vendor.example/services/CloseSecureChannel", RequestNamespace="https://www.vendor.example/services/", ResponseNamespace="https://www.vendor.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public void CloseSecureChannel(string token)
		{
			// The results array from Invoke is discarded because the operation declares no return
			// value; a fault still throws here.
			this.Invoke("CloseSecureChannel", new object[] {
						token});
		}
		
		/// <summary>
		/// Asynchronous start of the close request; completion is observed through the callback or
		/// by calling EndCloseSecureChannel.
		/// </summary>
		public System.IAsyncResult BeginCloseSecureChannel(string token, System.AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("CloseSecureChannel", new object[] {
						token}, callback, asyncState);
		}
		
		/// <summary>
		/// Calls EndInvoke only to wait for completion and surface any failure, since there is no
		/// value to return.
		/// </summary>
		public void EndCloseSecureChannel(System.IAsyncResult asyncResult)
		{
			this.EndInvoke(asyncResult);
		}
	}
}
