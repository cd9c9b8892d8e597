/*
 * Wraps HttpClient for JSON calls and file uploads, with retries at two levels. Get, Post and Put
 * go through CallMethod, which builds a fresh client per call from the proxy settings in the
 * persisted file and then loops over whole attempts. Each client's pipeline holds an
 * HttpRetryMessageHandler that itself resends on transport faults or non-success replies, sleeping
 * RETRY_DELAY between tries. Every request blocks the calling thread until it is done. Start
 * should run before clients are built, since it sets the TLS protocol and adds the default header
 * each new client copies.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net;
using System.Text;
using System.Net.Http.Headers;
using System.IO;

namespace Dalteren.Common
{
    public class HttpService : IBaseService
    {
        static readonly SystemLogger Log = SystemLogger.getLogger (typeof(HttpService));
        /// <summary>
        /// Default number of attempts, used by the handler when no positive count is given and by
        /// the public Get, Post and Put wrappers.
        /// </summary>
        static int RETRY_COUNT = 3;
        /// <summary>
        /// Counted in minutes: GetClient turns it into TimeSpan(0, 2, 0), a two-minute client
        /// timeout.
        /// </summary>
        static int TIME_OUT = 2;
        /// <summary>
        /// Applied with Thread.Sleep, so the waiting thread is held for the whole delay.
        /// </summary>
        static int RETRY_DELAY = 60000; // one minute retry delay on exception
        /// <summary>
        /// These four properties are set by SetProxyDetails and kept between calls; if a later read
        /// finds no settings, the values from an earlier read stay in use.
        /// </summary>
        string ProxyAddress { get; set; }
        string ProxyPort { get; set; }
        string Username { get; set; }
        string Password { get; set; }

        public enum HTTP_METHOD { GET, POST, PUT };

        private List<Exception> retryExceptions = new List<Exception> ();
        /// <summary>
        /// Filled by Start and copied into every client GetClient builds; clients made before Start
        /// lack these entries.
        /// </summary>
        private Dictionary<string, string> defaultHeaders = new Dictionary<string, string> ();

        /// <summary>
        /// The Retry Handler for HTTP Connection with retry
        /// </summary>
        public class HttpRetryMessageHandler : DelegatingHandler
        {
            /// <summary>
            /// Number of sends per request; the constructors keep RETRY_COUNT unless given a
            /// positive value, so 0 or a negative count means 3.
            /// </summary>
            private int retryCount;

            public HttpRetryMessageHandler ()
            {
                this.retryCount = RETRY_COUNT;
                // Without a supplied inner handler a default HttpClientHandler is made, so no
                // proxy from the settings file applies.
                InnerHandler = new HttpClientHandler ();
            }

            public HttpRetryMessageHandler (int retryCount)
            {
                this.retryCount = RETRY_COUNT;
                InnerHandler = new HttpClientHandler ();
                if (retryCount > 0)
                    this.retryCount = retryCount;
            }

            public HttpRetryMessageHandler (HttpMessageHandler innerHandler)
                : base (innerHandler)
            {
                this.retryCount = RETRY_COUNT;
                InnerHandler = innerHandler;
            }

            public HttpRetryMessageHandler (HttpMessageHandler innerHandler, int retryCount)
                : base (innerHandler)
            {
                this.retryCount = RETRY_COUNT;
                InnerHandler = innerHandler;
                if (retryCount > 0)
                    this.retryCount = retryCount;
            }

            /// <summary>
            /// Sends the same request up to retryCount times, blocking on each attempt. It stops
            /// early on a success response or on a fault of another exception type, and waits
            /// RETRY_DELAY between attempts. It returns the last task, so the caller may get a
            /// non-OK response or a faulted task after all attempts are used.
            /// </summary>
            protected override Task<HttpResponseMessage> SendAsync (HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // tryTime is raised before each send, so with retryCount 3 the sends happen as it
                // becomes 2, 3 and 4, three in all; the tryTime <= retryCount checks after a send
                // are false only after the last one, so no sleep follows it.
                var tryTime = 1;
                Task<HttpResponseMessage> resultTask = null;

                while (tryTime <= this.retryCount && !cancellationToken.IsCancellationRequested)
                {
                    tryTime++;
                    resultTask = base.SendAsync (request, cancellationToken);
                    try {
                        // Wait throws AggregateException on fault or cancellation; it is swallowed
                        // here and the task's status is examined instead.
                        resultTask.Wait ();
                    } catch (AggregateException) {
                    }
                    if (resultTask.IsFaulted)
                    {
                        // Compares exact types, so a subclass of HttpRequestException or
                        // TaskCanceledException falls into the else branch and stops retrying.
                        Type errorType = resultTask.Exception.InnerException.GetType ();
                        if (typeof(HttpRequestException) == errorType)
                        { // when server down then retry connection
                            if (tryTime <= this.retryCount)
                                Thread.Sleep (RETRY_DELAY);
                        } else if (typeof(TaskCanceledException) == errorType)
                        {
                            if (tryTime <= this.retryCount)
                                Thread.Sleep (RETRY_DELAY);
                        } else {
                            break;
                        }
                    }
                    // A canceled task is neither faulted nor completed, so it skips both blocks
                    // and the loop condition decides whether to send again.
                    if (resultTask.Status == TaskStatus.RanToCompletion)
                    {
                        if (resultTask.Result.IsSuccessStatusCode)
                            break;
                        if (tryTime <= this.retryCount)
                            Thread.Sleep (RETRY_DELAY);
                    }
                }
                // resultTask is null only when the token was already canceled before the first
                // send.
                return resultTask;
            }
        }

        /// <summary>
        /// Each call makes a new HttpClient and handler chain; the retry handler wraps the given
        /// handler, or its own default one when handler is null, and a non-positive retryCont
        /// becomes RETRY_COUNT.
        /// </summary>
        public HttpClient GetClient(HttpClientHandler handler, int retryCont)
        {
            HttpClient httpClient = null;
            if (handler != null) {
                httpClient = new HttpClient (new HttpRetryMessageHandler (handler, retryCont));
            } else {
                httpClient = new HttpClient (new HttpRetryMessageHandler (retryCont));
            }
            httpClient.Timeout = new TimeSpan (0, TIME_OUT, 0);
            foreach (KeyValuePair<string, string> entry in defaultHeaders) {
                // Added to the client's defaults, so these headers go on every request it sends.
                httpClient.DefaultRequestHeaders.Add (entry.Key, entry.Value);
            }
            return httpClient;
        }

        public HttpClient GetClientForProxy(int retryCount) {
            // Proxy settings are reloaded from the persisted file on every call before the handler
            // is chosen.
            SetProxyDetails();
            HttpClientHandler handler = null;
            // A proxy is used only when both address and port are non-empty; otherwise handler
            // stays null and GetClient falls back to the retry handler's own default inner
            // handler.
            if (!string.IsNullOrEmpty(ProxyAddress) && !string.IsNullOrEmpty(ProxyPort)) {
                // Credentials are attached only when a user name is set; the password may be
                // empty.
                if (!string.IsNullOrEmpty(Username)) {
                    handler = new HttpClientHandler {
                        Proxy = new WebProxy (string.Format(@"http://{0}:{1}", ProxyAddress, ProxyPort),false),
                        PreAuthenticate = true,
                        UseDefaultCredentials = false,
                         Credentials = new NetworkCredential(Username, Password)
                                                  
                    };
                } else {
                    handler = new HttpClientHandler {
                        Proxy = new WebProxy (string.Format(@"http://{0}:{1}", ProxyAddress, ProxyPort),false),
                        PreAuthenticate = false,
                        UseDefaultCredentials = false,
                    };    
                }
            }

            return GetClient(handler, retryCount);
        }

        private void SetProxyDetails() {
            // The result is cast with as, so anything that is not a NetworkSetting, including
            // null, leaves networkSetting null and the fields unchanged.
            Dalteren.PRIVERIO.NetworkSetting networkSetting = ServiceFactory.FilePersistenceService.GetFile(Dalteren.Util.PersistenceFileUtil.INTEGRATION_FOLDER, Dalteren.Util.PersistenceFileUtil.PROXYFILE, typeof(Dalteren.PRIVERIO.NetworkSetting)) as Dalteren.PRIVERIO.NetworkSetting;
            if (networkSetting != null) {
                ProxyAddress = networkSetting.ProxyHost;
                ProxyPort = networkSetting.ProxyPort;
                Username = networkSetting.ProxyUsername;
                Password = networkSetting.ProxyPassword;
            }


        }

        /// <summary>
        /// HttpHeaders.Add adds a further value when the name is already present, so calling this
        /// twice on one client sends repeated values; CallMethod calls it only on its first
        /// attempt.
        /// </summary>
        public void populateHeaders(HttpClient client, Dictionary<string, string> headers){
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> entry in headers)
                {
                    client.DefaultRequestHeaders.Add (entry.Key, entry.Value);
                }
            }
        }

        private T CallMethod<T>(HTTP_METHOD method, string url, Dictionary<string, string> headers, object obj, int retryCount){
            // Builds a new proxy-aware client per call, so the handler's retryCount and this
            // loop's retryCount multiply: with 3 each, one call can send up to 9 requests.
            return CallMethod <T>(method, url, headers, obj, retryCount, GetClientForProxy(retryCount));
        }

        /// <summary>
        /// Each pass of the loop is one full attempt. After retryCount failed attempts it returns
        /// default(T), which is null for string and for reference types, as it does at once for a
        /// non-string T whose reply has an error status. Callers must treat null as failure.
        /// </summary>
        private T CallMethod<T>(HTTP_METHOD method, string url, Dictionary<string, string> headers, object obj, int retryCount, HttpClient client){
            // trycount is raised before the body, so it equals 2 during the first attempt, which
            // is the test used to add headers once.
            int trycount = 1;
            while (trycount <= retryCount) {
                trycount++;
                try {
                    if (trycount == 2)
                        populateHeaders (client, headers);
                    HttpResponseMessage response = null;
                    StringContent payload = null;
                    // A null obj sends POST or PUT with no body; the content is rebuilt on each
                    // attempt rather than reused.
                    if (obj != null) {
                        payload = new StringContent (JsonConvert.SerializeObject (obj), Encoding.UTF8, "application/json");
                    }
                    switch (method) {
                        case HTTP_METHOD.GET:
                        // .Result blocks and wraps any fault in AggregateException, so transport
                        // failures reach the general catch below, not the HttpRequestException
                        // one.
                        response = client.GetAsync (url).Result;
                            break; 
                        case HTTP_METHOD.POST:
                            response = client.PostAsync (url, payload).Result;
                            break;
                        case HTTP_METHOD.PUT:
                            response = client.PutAsync (url, payload).Result;
                            break;
                    }
                    Task<string> responseContentAsyn = response.Content.ReadAsStringAsync ();
                    responseContentAsyn.Wait();
                    string responseContent = responseContentAsyn.Result;
                    // For string T the body is returned whatever the status code, so an error page
                    // also comes back as a non-null string.
                    if (typeof(T) == typeof(String))
                        return (T) Convert.ChangeType (responseContent, typeof(T));
                    // An error status is a failure, so its body is not read as a result.
                    if (!response.IsSuccessStatusCode)
                        return default(T);
                    // A malformed body throws JsonReaderException, and the whole request is sent
                    // again after the delay.
                    T result = JsonConvert.DeserializeObject<T> (responseContent);
                    return result;
                } catch (HttpRequestException e) {
                    // Each catch logs, sleeps only if another attempt remains, and continues; the
                    // three handle errors the same way.
                    Log.Error (e);
                    if (trycount <= retryCount) {
                        Thread.Sleep (RETRY_DELAY);
                    }
                    continue;
                } catch (JsonReaderException e){
                    Log.Error (e);
                    if (trycount <= retryCount) {
                        Thread.Sleep (RETRY_DELAY);
                    }
                    continue;
                } catch (Exception e) {
                    Log.Error (e);
                    if (trycount <= retryCount) {
                        Thread.Sleep (RETRY_DELAY);
                    }
                    continue;
                }
            }
            return default(T);
        }

        public T Get<T>(string url, Dictionary<string, string> headers)
        {
            // headers may be null, in which case only the defaults copied by GetClient are sent.
            return CallMethod<T> (HTTP_METHOD.GET, url, headers, null, RETRY_COUNT);
        }

        public T Post<T>(string url, object obj, Dictionary <string, string> headers)
        {
            return CallMethod<T> (HTTP_METHOD.POST, url, headers, obj, RETRY_COUNT);
        }

        public T Post<T>(string url, object obj, Dictionary <string, string> headers, int retryCount)
        {
            return CallMethod<T> (HTTP_METHOD.POST, url, headers, obj, retryCount);
        }

        public T Post<T>(string url, object obj)
        {
            // Sends no extra headers; only the defaults copied by GetClient apply.
            return CallMethod<T> (HTTP_METHOD.POST, url, null, obj, RETRY_COUNT);
        }

        public T Put<T>(string url, object obj, Dictionary <string, string> headers)
        {
            return CallMethod<T> (HTTP_METHOD.PUT, url, headers, obj, RETRY_COUNT);
        }

        public void Start()
        {
            try
            {
                // Each assignment replaces the protocol setting rather than adding to it; a lower
                // level is tried only if setting the one above throws, and if all three throw the
                // setting is left as it was.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }
            catch (Exception)
            {
                try
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
                }
                catch (Exception)
                {
                    try
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            // The guard keeps a repeated Start from throwing on a duplicate dictionary key.
            if (!defaultHeaders.ContainsKey("ContentType"))
            {
                defaultHeaders.Add("ContentType", "application/json");
            }
        }

        public void Close()
        {
        }

        public void Shutdown()
        {
        } 

        /// <summary>
        /// Checks the supplied settings, not the persisted file, by sending one GET through that
        /// proxy.
        /// </summary>
        public bool IsProperProxy(Dalteren.PRIVERIO.NetworkSetting networkSetting){
            // A count of 1 gives one handler send and one CallMethod attempt, so no retry delay is
            // ever slept.
            int trycount = 1;


            HttpClientHandler handler = null;
            HttpClient client = null;
            try
            {
                // A null networkSetting throws here, and the catch reports it as false.
                if (!string.IsNullOrEmpty(networkSetting.ProxyUsername)) 
                {
                    handler = new HttpClientHandler
                    {

                        Proxy = new WebProxy(string.Format(@"http://{0}:{1}", networkSetting.ProxyHost, networkSetting.ProxyPort), false),
                        PreAuthenticate = true,
                        UseDefaultCredentials = false,
                        Credentials = new NetworkCredential(networkSetting.ProxyUsername, networkSetting.ProxyPassword)

                    };
                }
                else
                {
                    handler = new HttpClientHandler
                    {
                        Proxy = new WebProxy(string.Format(@"http://{0}:{1}", networkSetting.ProxyHost, networkSetting.ProxyPort), false),
                        PreAuthenticate = false,
                        UseDefaultCredentials = false,
                    };
                }
                client = GetClient(handler, trycount);
            }
            catch (Exception e)
            {
                Log.Error(e);
                return false;
            }

            // Because CallMethod returns the body for string T regardless of status, any non-empty
            // reply counts as success; null after a failed attempt, or an empty body, gives false.
            return !string.IsNullOrEmpty(CallMethod<string>(HTTP_METHOD.GET, "http://www.google.com", null, null, trycount, client));
        }


        public string UploadFileWithHttpClientAsync(string url, string inputFilePath, string outputFilePath, Dictionary<string, string> headers)
        {
            try
            {
                // A plain client: no proxy from the settings file, no retry handler, no default
                // headers and the library's default timeout.
                HttpClient client = new HttpClient();
                var content = new StreamContent(File.OpenRead(inputFilePath));
                content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
                content.Headers.ContentDisposition.Name = "file";
                // The file name is wrapped in quotes by hand before it is set on the header.
                content.Headers.ContentDisposition.FileName = "\"" + Path.GetFileName(inputFilePath) + "\"";
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                Guid guid = Guid.NewGuid();
                String boundary = guid.ToString();
                var form = new MultipartFormDataContent(boundary);

                // The default Content-Type puts the boundary in quotes; replacing it without
                // validation sends the boundary bare.
                form.Headers.Remove("Content-Type");
                form.Headers.TryAddWithoutValidation("Content-Type", "multipart/form-data; boundary=" + boundary);

                form.Add(content);

                populateHeaders(client, headers);

                // Post the HTTP Multipart upload request.
                var response = client.PostAsync(url, form).Result;
                // A non-success status throws here and is returned as failure by the catch.
                response.EnsureSuccessStatusCode();
                string responseString = response.Content.ReadAsStringAsync().Result;
                // These two exact bodies are handed back to the caller instead of being written to
                // outputFilePath; any other body counts as file data.
                if (responseString == "{}" || responseString == "{\"responseStatus\":null}") //check for errorResponse object
                {
                    return responseString;
                }
                // The body is already buffered by the string read above, so this stream knows its
                // Length and is copied with a single Read of that length.
                var stream = response.Content.ReadAsStreamAsync().Result;
                // FileMode.Create overwrites an existing output file.
                using (FileStream fs = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write))
                {
                    byte[] data = new byte[stream.Length];
                    stream.Read(data, 0, (int)stream.Length);
                    fs.Write(data, 0, data.Length);
                    stream.Close();

                }
                return "success";
            }
            catch (Exception)
            {
                // Every exception, from opening the input file to writing the output, collapses
                // into this string without logging.
                return "failure";
            }
        }
    }
}
