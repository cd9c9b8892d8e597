using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using System.Net.Http.Headers;
using System.IO;
using System.Web;

namespace Dalteren.Common
{
    /// <summary>
    /// Requests block on .Result and Wait and sleep between attempts, so every call ties up the
    /// calling thread for the whole retry sequence.
    /// </summary>
    public class HttpService : IBaseService
    {
        private static readonly SystemLogger Log = SystemLogger.getLogger(typeof(HttpService));
        private static int RETRY_COUNT = 3;
        private static int TIME_OUT = 2;
        /// <summary>
        /// The value is in milliseconds and is used both here and by the handler's retry loop. When
        /// both layers retry, their delays add up.
        /// </summary>
        private static int RETRY_DELAY = 60000; //60sec delay for retry

        private String _proxyAddress;
        private String _proxyPort;
        private String _username;
        private String _password;

        public enum HTTP_METHOD
        {
            GET, POST, PUT
        }

        /// <summary>
        /// Neither collection is cleared, so defaultHeaders lives as long as this service instance.
        /// </summary>
        private List<Exception> retryExceptions = new List<Exception>();
        private Dictionary<string, string> defaultHeaders = new Dictionary<string, string>();

        /// <summary>
        /// Gets proxy set in config...
        /// </summary>
        private string ProxyAddress
        {
            get { return _proxyAddress; }
            set { _proxyAddress = value; }
        }

        /// <summary>
        /// gets proxy port that is set in config..
        /// </summary>
        private string ProxyPort
        {
            get { return _proxyPort; }
            set { _proxyPort = value; }
        }

        /// <summary>
        /// gets proxy username..
        /// </summary>
        private string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        /// <summary>
        /// gets proxy password..
        /// </summary>
        private string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Gets the client with handler and given retry count...
        /// </summary>
        /// <param name="handler">handler for request</param>
        /// <param name="retryCont">retry count</param>
        /// <returns>HttpClient cliet</returns>
        public HttpClient GetClient(HttpClientHandler handler, int retryCont)
        {
            HttpClient client = null;
            // The retry handler wraps the given handler, so every send from this client goes
            // through its retry loop.
            if (handler != null)
                client = new HttpClient(new HttpRetryMessageHandler(handler, retryCont));
            else
                client = new HttpClient(new HttpRetryMessageHandler(retryCont));
            // TIME_OUT is in minutes, so each request may take up to 2 minutes before it is
            // cancelled.
            client.Timeout = new TimeSpan(0, TIME_OUT, 0);

            // defaultHeaders is filled by Start, so Start must run before any client is built for
            // the JSON Content-Type to be included.
            foreach (KeyValuePair<String, String> entry in defaultHeaders)
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation(entry.Key, entry.Value);
            }

            return client;
        }

        /// <summary>
        /// gets the client with proxy and retry....
        /// </summary>
        /// <param name="retryCount">retry count</param>
        /// <returns>HttpClient client</returns>
        public HttpClient GetClientForProxy(int retryCount)
        {
            SetProxyDetails();
            HttpClientHandler handler = null;
            // The proxy is used only when both address and port are set. Otherwise the handler
            // stays null and GetClient makes its own HttpClientHandler without the saved proxy.
            if (!string.IsNullOrEmpty(ProxyAddress) && !string.IsNullOrEmpty(ProxyPort))
                if (!string.IsNullOrEmpty(Username))
                    handler = new HttpClientHandler()
                    {
                        Proxy = new WebProxy(string.Format("http://{0}:{1}", ProxyAddress, ProxyPort), false),
                        PreAuthenticate = true,
                        UseDefaultCredentials = false,
                        Credentials = new NetworkCredential(Username, Password)
                    };
                else
                    handler = new HttpClientHandler()
                    {
                        Proxy = new WebProxy(string.Format("http://{0}:{1}", ProxyAddress, ProxyPort), false),
                        PreAuthenticate = false,
                        UseDefaultCredentials = false
                    };
            return GetClient(handler, retryCount);
        }

        /// <summary>
        /// Sets proxy details for NetworkSetting.dat file.....
        /// </summary>
        private void SetProxyDetails()
        {
            // The settings file is read each time a client is built. When it yields nothing, the
            // values already held by this instance stay in use.
            NetworkSetting networkSetting = ServiceFactory.FilePersistenceService.GetFile("NetworkSettings", "Proxy.json", typeof(NetworkSetting)) as NetworkSetting;
            if (networkSetting != null)
            {
                ProxyAddress = networkSetting.ProxyHost;
                ProxyPort = networkSetting.ProxyPort;
                Username = networkSetting.ProxyUsername;
                Password = networkSetting.ProxyPassword;
            }
        }

        /// <summary>
        /// Adds request headers for client...
        /// </summary>
        /// <param name="client">Http Client for request</param>
        /// <param name="headers">headers</param>
        public void populateHeaders(HttpClient client, Dictionary<string, string> headers)
        {
            if (headers != null)
            {
                foreach (KeyValuePair<String, String> entry in headers)
                {
                    client.DefaultRequestHeaders.Add(entry.Key, entry.Value);
                }
            }
        }

        /// <summary>
        /// calls sent method with given client, header and retry counts...
        /// </summary>
        /// <typeparam name="T">returning type</typeparam>
        /// <param name="method">http method to be invoked(GET, POST, PUT)</param>
        /// <param name="url">url to be sent with request</param>
        /// <param name="headers">headers to be sent with request</param>
        /// <param name="obj">object that must be converted to JSON and sent with request</param>
        /// <param name="retryCount">retry count for client</param>
        /// <returns>Returns the value from the request call</returns>
        private T CallMethod<T>(HTTP_METHOD method, string url, Dictionary<string, string> headers, object obj, int retryCount)
        {
            // A fresh proxy-aware client is built for each call, so changes to the saved network
            // settings take effect on the next request.
            return this.CallMethod<T>(method, url, headers, obj, retryCount, GetClientForProxy(retryCount));
        }

        private T CallMethod<T>(HTTP_METHOD method, string url, Dictionary<string, string> headers, object obj, int retryCount, HttpClient client)
        {
            int attempts_made = 1;
            // Each pass counts as one attempt, so retryCount 3 gives at most three sends. The
            // counter is raised before the try, so the sleep in each catch runs only when another
            // attempt will follow.
            while (attempts_made <= retryCount)
            {
                attempts_made++;
                try
                {
                    // Headers go onto the client's default headers, so they apply to every request
                    // this client sends.
                    if (attempts_made == 2)
                        populateHeaders(client, headers);
                    HttpResponseMessage response = null;
                    StringContent content = null;
                    if (obj != null)
                        content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
                    // For GET no body is sent. For POST and PUT a null obj sends a request with no
                    // content.
                    switch (method)
                    {
                        case HTTP_METHOD.GET:
                            response = client.GetAsync(url).Result;
                            break;
                        case HTTP_METHOD.POST:
                            response = client.PostAsync(url, content).Result;
                            break;
                        case HTTP_METHOD.PUT:
                            response = client.PutAsync(url, content).Result;
                            break;
                    }
                    Task<String> data = response.Content.ReadAsStringAsync();
                    data.Wait();
                    String strData = data.Result;
                    // For string results the raw body is returned without JSON parsing, so any
                    // text, including an error page, comes back as it is.
                    if (typeof(T) == typeof(string))
                        return (T)Convert.ChangeType(strData, typeof(T));
                    else
                        return JsonConvert.DeserializeObject<T>(strData);
                }
                catch (HttpRequestException httpRequestException)
                {
                    Log.Error(httpRequestException);
                    if (attempts_made <= retryCount)
                        Thread.Sleep(RETRY_DELAY); //1 mins delay
                }
                catch (JsonReaderException jsonReaderException)
                {
                    Log.Error(jsonReaderException);
                    if (attempts_made <= retryCount)
                        Thread.Sleep(RETRY_DELAY); //1 mins delay
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    if (attempts_made <= retryCount)
                        Thread.Sleep(RETRY_DELAY); //1 mins delay
                }

            }
            // This is reached only after every attempt threw. It gives null for reference types
            // and zero for value types, so callers must treat that as failure.
            return default(T);
        }

        /// <summary>
        /// calls get method and gets the response...
        /// </summary>
        /// <typeparam name="T">type of return data</typeparam>
        /// <param name="url">url to be sent with request</param>
        /// <param name="headers">headers to be sent with request</param>
        /// <returns>method invoke response</returns>
        public T Get<T>(string url, Dictionary<string, string> headers)
        {
            return this.CallMethod<T>(HTTP_METHOD.GET, url, headers, null, RETRY_COUNT);
        }

        /// <summary>
        /// calls post method and gets the response...
        /// </summary>
        /// <typeparam name="T">return type</typeparam>
        /// <param name="url">url to be sent with request</param>
        /// <param name="obj">object that must be converted to JSON and sent with request</param>
        /// <param name="headers">headers to be sent with request</param>
        /// <returns>method invoke response</returns>
        public T Post<T>(string url, object obj, Dictionary<string, string> headers)
        {
            return this.CallMethod<T>(HTTP_METHOD.POST, url, headers, obj, RETRY_COUNT);
        }

        /// <summary>
        /// calls posts method and gets the response...
        /// </summary>
        /// <typeparam name="T">return type</typeparam>
        /// <param name="url">url to be sent with request</param>
        /// <param name="obj">object that must be converted to JSON and sent with request</param>
        /// <param name="headers">headers to be sent with request</param>
        /// <param name="retryCount">retry count to call the method</param>
        /// <returns>method invoke response</returns>
        public T Post<T>(string url, object obj, Dictionary<string, string> headers, int retryCount)
        {
            return this.CallMethod<T>(HTTP_METHOD.POST, url, headers, obj, retryCount);
        }

        /// <summary>
        /// calls post method and gets the response...
        /// </summary>
        /// <typeparam name="T">return type</typeparam>
        /// <param name="url">url to be sent with request</param>
        /// <param name="obj">object that must be converted to JSON and sent with request</param>
        /// <returns>method invoke response</returns>
        public T Post<T>(String url, object obj)
        {
            return this.CallMethod<T>(HTTP_METHOD.POST, url, null, obj, RETRY_COUNT);
        }

        /// <summary>
        /// calls put method and gets the response...
/// </summary>
        /// <typeparam name="T">return type</typeparam>
        /// <param name="url">url to be sent with request</param>
        /// <param name="obj">object that must be converted to JSON and sent with request</param>
        /// <param name="headers">headers to be sent with request</param>
        /// <returns>method invoke response</returns>
        public T Put<T>(string url, object obj, Dictionary<string, string> headers)
        {
            return this.CallMethod<T>(HTTP_METHOD.PUT, url, headers, obj, RETRY_COUNT);
        }

        /// <summary>
        /// client start method...
        /// </summary>
        public void Start()
        {
            try
            {
                // SecurityProtocol is process-wide. The protocols are tried from newest to oldest,
                // and the first value the runtime accepts is kept.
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
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls;
                    }
                    catch (Exception)
                    {

                    }
                }

            }
            // The key is checked first so that calling Start twice does not add a duplicate.
            if (!defaultHeaders.ContainsKey("Content-Type"))
                defaultHeaders.Add("Content-Type", "application/json");
        }

        /// <summary>
        /// call on client close...
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// call on client shutdown...
        /// </summary>
        public void Shutdown()
        {
        }

        /// <summary>
        /// Checks Whether the network setting is valid or not.....
        /// </summary>
        /// <param name="networkSetting"></param>
        /// <returns>returns true if the setting is valid else returns false</returns>
        public Boolean IsProperProxy(NetworkSetting networkSetting)
        {
            // This local shadows the static RETRY_COUNT, so the proxy check makes a single attempt
            // and the class-wide default is left unchanged.
            int RETRY_COUNT = 1;
            HttpClientHandler handler = null;
            HttpClient client = null;
            try
            {
                // The handler is built from the given setting, not from the saved file, so a
                // setting can be checked before it is stored.
                if (!string.IsNullOrEmpty(networkSetting.ProxyUsername))
                    handler = new HttpClientHandler()
                    {
                        Proxy = new WebProxy(string.Format("http://{0}:{1}", networkSetting.ProxyHost, networkSetting.ProxyPort), false),
                        PreAuthenticate = true,
                        UseDefaultCredentials = false,
                        Credentials = new NetworkCredential(networkSetting.ProxyUsername, networkSetting.ProxyPassword)
                    };
                else
                    handler = new HttpClientHandler()
                    {
                        Proxy = new WebProxy(string.Format("http://{0}:{1}", networkSetting.ProxyHost, networkSetting.ProxyPort), false),
                        PreAuthenticate = false,
                        UseDefaultCredentials = false
                    };
                // Building the client can throw on a malformed host or port. That counts as an
                // invalid proxy.
                client = GetClient(handler, RETRY_COUNT);
            }
            catch (Exception e)
            {
                Log.Error(e);
                return false;
            }
            // Any non-empty body counts as a working proxy. A failed call returns null, which
            // gives false.
            var response = this.CallMethod<String>(HTTP_METHOD.GET, ("http://www.google.com"), null, null, RETRY_COUNT, client);
            return !String.IsNullOrEmpty(response);
        }


        public string UploadFileWithHttpClientAsync(string url, string inputFilePath, string outputFilePath, Dictionary<string, string> headers)
        {
            try
            {
                // This client is built directly, so it uses no saved proxy, no retry handler and
                // none of defaultHeaders. Only the headers passed in are added.
                HttpClient client = new HttpClient();
                StreamContent streamcontent = new StreamContent(File.OpenRead(inputFilePath));
                streamcontent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
                streamcontent.Headers.ContentDisposition.Name = "files";
                // The file name is sent inside quotes within the form-data part header.
                streamcontent.Headers.ContentDisposition.FileName = "\"" + Path.GetFileName(inputFilePath) + "\"";
                streamcontent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                String boundary = Guid.NewGuid().ToString();
                MultipartFormDataContent multipartContent = new MultipartFormDataContent(boundary);
                // The default Content-Type is replaced so the boundary appears without quotes.
                // TryAddWithoutValidation lets the hand-built value through.
                multipartContent.Headers.Remove("Content-Type");
                multipartContent.Headers.TryAddWithoutValidation("Content-Type", "multipart/form-data; boundary=" + boundary);
                multipartContent.Add(streamcontent);
                populateHeaders(client, headers);
                HttpResponseMessage httpResponseMessage = client.PostAsync(url, multipartContent).Result;
                httpResponseMessage.EnsureSuccessStatusCode();
                String strContent = httpResponseMessage.Content.ReadAsStringAsync().Result;
                // The server answers with the text ERROR or LOCKED instead of a file. These are
                // passed back to the caller unchanged.
                if (strContent == "ERROR" || strContent == "LOCKED")
                    return strContent;
                // The body has already been read once as a string, and it is read here again as a
                // stream to write the file.
                Stream stream = httpResponseMessage.Content.ReadAsStreamAsync().Result;
                // FileMode.Create overwrites any existing output file.
                using (FileStream outfile = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write))
                {
                    byte[] bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, (int)stream.Length);
                    outfile.Write(bytes, 0, bytes.Length);
                    stream.Close();
                }
                // The possible results are SUCCESS, ERROR, LOCKED and EXCEPTION_OCCURED. A
                // non-success status also ends as EXCEPTION_OCCURED, through
                // EnsureSuccessStatusCode.
                return "SUCCESS";
            }
            catch (Exception)
            {
                return "EXCEPTION_OCCURED";
            }
        }

        /// <summary>
        /// Delegating handler for HttpClient with retry...
        /// </summary>
        public class HttpRetryMessageHandler : DelegatingHandler
        {
            private int retryCount;

            /// <summary>
            /// Inits the retry handler class...
            /// </summary>
            public HttpRetryMessageHandler()
            {
                retryCount = HttpService.RETRY_COUNT;
                InnerHandler = new HttpClientHandler();
            }

            /// <summary>
            /// Inits retry handler with retry count...
            /// </summary>
            /// <param name="retryCount">retry count</param>
            public HttpRetryMessageHandler(int retryCount)
            {
                // Zero or negative counts fall back to RETRY_COUNT, so the handler always makes at
                // least one attempt.
                this.retryCount = HttpService.RETRY_COUNT;
                InnerHandler = new HttpClientHandler();
                if (retryCount > 0)
                    this.retryCount = retryCount;
            }

            /// <summary>
            /// Inits the retry handler with inner handler...
            /// </summary>
            /// <param name="innerHandler">inner handler</param>
            public HttpRetryMessageHandler(HttpMessageHandler innerHandler) : base(innerHandler)
            {
                retryCount = HttpService.RETRY_COUNT;
                InnerHandler = innerHandler;
            }

            /// <summary>
            /// Inits the retry handler with inner handler and retry count...
            /// </summary>
            /// <param name="innerHandler">inner handler</param>
            /// <param name="retryCount">retry count</param>
            public HttpRetryMessageHandler(HttpMessageHandler innerHandler, int retryCount) : base(innerHandler)
            {
                this.retryCount = HttpService.RETRY_COUNT;
                InnerHandler = innerHandler;
                if (retryCount > 0)
                    this.retryCount = retryCount;
            }

            /// <summary>
            /// performs delegate task and returns responseMessage...
            /// </summary>
            /// <param name="request">HttpRequest message</param>
            /// <param name="cancellationToken">cancellation token to stop the flow</param>
            /// <returns></returns>
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                int attempts_made = 1;
                Task<HttpResponseMessage> response = null;
                // Sends the same request up to retryCount times and stops early when the token is
                // cancelled. The last task is returned, whatever its outcome.
                while (attempts_made <= retryCount && !cancellationToken.IsCancellationRequested)
                {
                    attempts_made++;
                    response = base.SendAsync(request, cancellationToken);
                    try
                    {
                        response.Wait();
                    }
                    catch (AggregateException)
                    {
                    }
                    if (response.IsFaulted)
                    {
                        // Only these two exception types lead to another attempt. Any other fault
                        // leaves the loop at once.
                        Type exceptionType = response.Exception.InnerException.GetType();
                        if (typeof (HttpRequestException) == exceptionType )
                        {
                            if (attempts_made <= retryCount)
                                Thread.Sleep(RETRY_DELAY);
                        }
                        else if (typeof(TaskCanceledException) == exceptionType)
                        {
                            if (attempts_made <= retryCount)
                                Thread.Sleep(RETRY_DELAY);
                        }
                        else
                            break;
                    }

                    // A success status ends the loop. Any other status waits RETRY_DELAY and
                    // sends again.
                    if (response.Status == TaskStatus.RanToCompletion)
                    {
                        if (response.Result.IsSuccessStatusCode)
                            break;
                        if (attempts_made <= retryCount)
                            Thread.Sleep(RETRY_DELAY);
                    }
                }
                return response;
            }
        }
    }
}
