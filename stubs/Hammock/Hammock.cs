// Stand-in for the Hammock REST library (not served): the members NetDefine calls. A request is
// sent by RestSharp over HttpClient (so HttpClient.DefaultProxy applies), signed with OAuth 1.0
// HMAC-SHA1 (protected resource, xAuth client authentication, request and access token) or basic auth,
// with form or multipart bodies; a file to upload is read from isolated storage as the request is begun.
// For https, the phone trusts the certificate of stubs/Web, its proxy (Trusted).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Hammock.Authentication;
using Hammock.Authentication.Basic;
using Hammock.Authentication.OAuth;
using Hammock.Web;
using RestSharp;
using RestSharp.Authenticators;

namespace Hammock
{
    public delegate void RestCallback(RestRequest request, RestResponse response, object userState);

    public class RestRequest
    {
        internal readonly List<KeyValuePair<string, string>> Parameters = new List<KeyValuePair<string, string>>();
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
        internal readonly List<string[]> Files = new List<string[]>();

        public string Path { get; set; }
        public WebMethod Method { get; set; }
        public string UserAgent { get; set; }
        public Encoding Encoding { get; set; }
        public Silverlight.Compat.DecompressionMethods DecompressionMethods { get; set; }
        public IWebCredentials Credentials { get; set; }

        public void AddParameter(string name, string value) { Parameters.Add(new KeyValuePair<string, string>(name, value)); }
        /// <summary>A field of a multipart body.</summary>
        public void AddField(string name, string value) { Fields.Add(new KeyValuePair<string, string>(name, value)); }
        /// <summary>A file part of a multipart body, read from isolated storage when the request is sent.</summary>
        public void AddFile(string name, string fileName, string filePath, string contentType) { Files.Add(new[] { name, fileName, filePath, contentType }); }
    }

    public class RestResponse : IDisposable
    {
        public string Content { get; set; }
        public Stream ContentStream { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        /// <summary>Set when the server answered with an error status.</summary>
        public Exception InnerException { get; set; }
        /// <summary>Set when no answer came at all (no connection, stopped).</summary>
        public Exception UnKnowException { get; set; }
        public void Dispose() { if (ContentStream != null) ContentStream.Dispose(); }
    }

    public class RestClient
    {
        CancellationTokenSource cancel = new CancellationTokenSource();

        public string Authority { get; set; }
        public IWebCredentials Credentials { get; set; }
        public bool HasElevatedPermissions { get; set; }

        /// <summary>
        /// Reads the files to upload at once, then sends the request on a worker thread and calls back
        /// there with the response. The caller's SynchronizationContext is told of the request
        /// (OperationStarted/Completed) and is current during the callback, so requests the callback
        /// starts are counted too until the last ends.
        /// </summary>
        public void BeginRequest(RestRequest request, RestCallback callback)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            if (context != null) context.OperationStarted();
            CancellationToken token = cancel.Token;
            List<byte[]> files = new List<byte[]>();
            Exception unread = null;
            try
            {
                foreach (string[] f in request.Files)
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    using (Stream s = store.OpenFile(f[2], FileMode.Open, FileAccess.Read))
                    {
                        MemoryStream m = new MemoryStream();
                        s.CopyTo(m);
                        files.Add(m.ToArray());
                    }
            }
            catch (Exception ex) { unread = ex; }
            Task.Run(async () =>
            {
                RestResponse response;
                try
                {
                    if (unread != null) throw unread;
                    response = await Send(request, files, token);
                }
                catch (Exception ex) { response = new RestResponse { Content = "", ContentStream = new MemoryStream(), UnKnowException = ex }; }
                SynchronizationContext.SetSynchronizationContext(context);
                try { callback(request, response, null); }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(null);
                    if (context != null) context.OperationCompleted();
                }
            });
        }

        public void StopRequest() { cancel.Cancel(); }

        async Task<RestResponse> Send(RestRequest request, List<byte[]> files, CancellationToken token)
        {
            RestClientOptions options = new RestClientOptions(Authority)
            {
                Authenticator = Authenticator(request.Credentials ?? Credentials),
                UserAgent = request.UserAgent,
                Encoding = request.Encoding ?? Encoding.UTF8,
                AutomaticDecompression = (System.Net.DecompressionMethods)(int)request.DecompressionMethods,
                CalculateResponseStatus = r => ResponseStatus.Completed,
                RemoteCertificateValidationCallback = (sender, certificate, chain, errors) => Trusted(new Uri(Authority), certificate, errors)
            };
            using (RestSharp.RestClient client = new RestSharp.RestClient(options))
            {
                RestSharp.RestRequest rr = new RestSharp.RestRequest(request.Path, (Method)(int)request.Method);
                foreach (var p in request.Parameters) rr.AddParameter(p.Key, p.Value);
                foreach (var p in request.Fields) rr.AddParameter(p.Key, p.Value);
                if (request.Fields.Count > 0 || request.Files.Count > 0) rr.AlwaysMultipartFormData = true;
                for (int i = 0; i < request.Files.Count; i++)
                    rr.AddFile(request.Files[i][0], files[i], request.Files[i][1], request.Files[i][3]);
                RestSharp.RestResponse r = await client.ExecuteAsync(rr, token);
                if (r.ResponseStatus != ResponseStatus.Completed)
                    throw r.ErrorException ?? new WebException(r.ResponseStatus.ToString());
                MemoryStream body = new MemoryStream();
                if (r.RawBytes != null) body.Write(r.RawBytes, 0, r.RawBytes.Length);
                body.Position = 0;
                return new RestResponse
                {
                    Content = r.Content ?? "",
                    ContentStream = body,
                    StatusCode = r.StatusCode,
                    InnerException = r.IsSuccessStatusCode ? null : new WebException("The remote server returned an error: (" + (int)r.StatusCode + ").", r.ErrorException)
                };
            }
        }

        /// <summary>
        /// The phone's trust: a certificate that passes the usual checks, or else one that fails only for its
        /// unknown issuer and is the one stubs/Web, the phone's loopback proxy, wrote for its https hosts
        /// (tuan-web-PORT.crt in the temp folder).
        /// </summary>
        static bool Trusted(Uri address, X509Certificate certificate, SslPolicyErrors errors)
        {
            if (errors != SslPolicyErrors.RemoteCertificateChainErrors) return errors == SslPolicyErrors.None;
            Uri proxy = HttpClient.DefaultProxy.GetProxy(address);
            if (proxy == null || !proxy.IsLoopback) return false;
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tuan-web-" + proxy.Port + ".crt");
            return File.Exists(file) && X509Certificate2.CreateFromPem(File.ReadAllText(file)).GetCertHashString() == certificate.GetCertHashString();
        }

        static IAuthenticator Authenticator(IWebCredentials credentials)
        {
            OAuthCredentials o = credentials as OAuthCredentials;
            if (o != null)
            {
                RestSharp.Authenticators.OAuth1Authenticator a;
                switch (o.Type)
                {
                    case OAuthType.ClientAuthentication: a = OAuth1Authenticator.ForClientAuthentication(o.ConsumerKey, o.ConsumerSecret, o.ClientUsername, o.ClientPassword); break;
                    case OAuthType.RequestToken: a = OAuth1Authenticator.ForRequestToken(o.ConsumerKey, o.ConsumerSecret, o.CallbackUrl); break;
                    case OAuthType.AccessToken: a = OAuth1Authenticator.ForAccessToken(o.ConsumerKey, o.ConsumerSecret, o.Token, o.TokenSecret, o.Verifier); break;
                    default: a = OAuth1Authenticator.ForProtectedResource(o.ConsumerKey, o.ConsumerSecret, o.Token, o.TokenSecret); break;
                }
                a.ParameterHandling = o.ParameterHandling == OAuthParameterHandling.HttpAuthorizationHeader
                    ? RestSharp.Authenticators.OAuth.OAuthParameterHandling.HttpAuthorizationHeader
                    : RestSharp.Authenticators.OAuth.OAuthParameterHandling.UrlOrPostParameters;
                return a;
            }
            BasicAuthCredentials b = credentials as BasicAuthCredentials;
            return b == null ? null : new HttpBasicAuthenticator(b.Username ?? "", b.Password ?? "");
        }
    }
}

namespace Hammock.Web
{
    /// <summary>Same order as RestSharp's Method, so a value maps by number.</summary>
    public enum WebMethod { Get, Post, Put, Delete, Head, Options }

    public static class HttpUtility
    {
        public static string UrlDecode(string s) { return WebUtility.UrlDecode(s); }
    }
}

namespace Hammock.Silverlight.Compat
{
    /// <summary>Same numbers as System.Net.DecompressionMethods.</summary>
    [Flags]
    public enum DecompressionMethods { None = 0, GZip = 1, Deflate = 2 }
}

namespace Hammock.Authentication
{
    public interface IWebCredentials { }
}

namespace Hammock.Authentication.Basic
{
    public class BasicAuthCredentials : IWebCredentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}

namespace Hammock.Authentication.OAuth
{
    public enum OAuthType { RequestToken, AccessToken, ProtectedResource, ClientAuthentication }
    public enum OAuthSignatureMethod { HmacSha1 }
    public enum OAuthParameterHandling { HttpAuthorizationHeader, UrlOrPostParameters }

    public class OAuthCredentials : IWebCredentials
    {
        public OAuthType Type { get; set; }
        public OAuthSignatureMethod SignatureMethod { get; set; }
        public OAuthParameterHandling ParameterHandling { get; set; }
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
        public string Token { get; set; }
        public string TokenSecret { get; set; }
        public string Verifier { get; set; }
        public string CallbackUrl { get; set; }
        public string ClientUsername { get; set; }
        public string ClientPassword { get; set; }
        public string Version { get; set; }
    }
}

namespace Hammock.Model
{
    /// <summary>Base for bindable objects.</summary>
    public class PropertyChangedBase : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
