// Stand-in for Proyecto26's RestClient for Unity (not served by any registry), over one shared HttpClient.
// The request is built on the calling thread; its promise settles on the SynchronizationContext that was
// current then (the engine's main thread), or on a pool thread when there was none. An HTTP error status
// rejects with a RequestException carrying the body text; a failed connection or a time-out rejects with
// IsNetworkError. Get<T>/Post<T>/GetArray<T> read the body with JsonUtility's field rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using Newtonsoft.Json;
using RSG;

namespace Proyecto26
{
    using System.Threading.Tasks;

    public static class RestClient
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public static IPromise<ResponseHelper> Get(RequestHelper options) => Request(options, "GET");
        public static IPromise<ResponseHelper> Post(RequestHelper options) => Request(options, "POST");
        public static IPromise<T> Get<T>(RequestHelper options) => Parse<T>(Get(options));
        public static IPromise<T> Post<T>(RequestHelper options) => Parse<T>(Post(options));
        public static IPromise<T[]> GetArray<T>(RequestHelper options) => Parse<T[]>(Get(options));

        public static IPromise<ResponseHelper> Request(RequestHelper options, string method)
        {
            options.Method = method;
            var promise = new Promise<ResponseHelper>();
            SynchronizationContext context = SynchronizationContext.Current;
            HttpRequestMessage message = BuildMessage(options);
            SendAsync(message, options).ContinueWith(t =>
            {
                void Settle()
                {
                    if (t.IsFaulted) promise.Reject(t.Exception.GetBaseException());
                    else promise.Resolve(t.Result);
                }
                if (context != null) context.Post(_ => Settle(), null);
                else Settle();
            }, TaskScheduler.Default);
            return promise;
        }

        private static IPromise<T> Parse<T>(IPromise<ResponseHelper> source)
        {
            var promise = new Promise<T>();
            source.Then(res => promise.Resolve(JsonConvert.DeserializeObject<T>(res.Text, UnityEngine.JsonUtility.settings)))
                .Catch(promise.Reject);
            return promise;
        }

        private static HttpRequestMessage BuildMessage(RequestHelper options)
        {
            string uri = options.Uri;
            if (options.Params != null && options.Params.Count > 0)
            {
                uri += (uri.Contains('?') ? "&" : "?") + string.Join("&", options.Params.Select(p =>
                    System.Uri.EscapeDataString(p.Key) + "=" + System.Uri.EscapeDataString(p.Value ?? "")));
            }
            var message = new HttpRequestMessage(new HttpMethod(options.Method), uri);
            if (options.BodyString != null)
            {
                message.Content = new StringContent(options.BodyString);
                message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(options.ContentType ?? "application/json");
            }
            foreach (KeyValuePair<string, string> header in options.Headers ?? new Dictionary<string, string>())
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            if (options.EnableDebug) Console.Error.WriteLine($"RestClient {options.Method} {uri} {options.BodyString}");
            return message;
        }

        private static async Task<ResponseHelper> SendAsync(HttpRequestMessage message, RequestHelper options)
        {
            using var timeout = new CancellationTokenSource();
            // A Timeout of 0 cancels the request at once here, so it fails as a network time-out;
            // in RestClient for Unity, 0 is handed to UnityWebRequest.timeout, where it means no
            // time limit.
            if (options.Timeout.HasValue) timeout.CancelAfter(TimeSpan.FromSeconds(options.Timeout.Value));
            HttpResponseMessage answer;
            byte[] data;
            try
            {
                answer = await Http.SendAsync(message, timeout.Token).ConfigureAwait(false);
                data = await answer.Content.ReadAsByteArrayAsync(timeout.Token).ConfigureAwait(false);
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                string reason = e is OperationCanceledException ? "Request timeout" : e.Message;
                throw new RequestException(reason, false, true, 0, "");
            }
            var response = new ResponseHelper
            {
                StatusCode = (long)answer.StatusCode,
                Data = data,
                Text = System.Text.Encoding.UTF8.GetString(data),
                Headers = answer.Headers.Concat(answer.Content.Headers)
                    .ToDictionary(h => h.Key, h => string.Join(", ", h.Value)),
            };
            if (options.EnableDebug) Console.Error.WriteLine($"RestClient {response.StatusCode} {response.Text}");
            // Any status outside 200–299 rejects here as an HTTP error, for example a 304 that
            // reaches this point; UnityWebRequest counts only codes of 400 and up as HTTP errors,
            // so the library resolves such answers instead.
            if (!answer.IsSuccessStatusCode)
            {
                throw new RequestException($"HTTP/1.1 {response.StatusCode} {answer.ReasonPhrase}", true, false,
                    response.StatusCode, response.Text);
            }
            return response;
        }
    }
}
