// Stand-in for Unity's web requests (UnityEngine.Networking.UnityWebRequest, DownloadHandler, WWW):
// HttpClient, asynchronously, with a 3 s timeout. UNITY_WEB_HOSTS (`host=http://127.0.0.1:PORT,...`)
// sends a request for a listed host to that base address with the same path and query.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class WebClient
    {
        /// <summary>
        /// Every request gives up after 3 s here, unlike Unity's UnityWebRequest, whose timeout
        /// defaults to none.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        static string Map(string url)
        {
            string hosts = Environment.GetEnvironmentVariable("UNITY_WEB_HOSTS");
            if (string.IsNullOrEmpty(hosts) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                return url;
            }
            foreach (string pair in hosts.Split(','))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && string.Equals(pair.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Substring(eq + 1).Trim().TrimEnd('/') + uri.PathAndQuery;
                }
            }
            return url;
        }

        // Runs the GET in the background; done(text, error, isNetworkError) is called when it ends.
        internal static void Get(string url, Action<string, string, bool> done)
        {
            // The callback, and with it the writes to text, error and isDone, runs on a
            // thread-pool thread, whereas Unity completes requests on the main thread.
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.GetAsync(Map(url)))
                    {
                        string text = await response.Content.ReadAsStringAsync();
                        string error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        done(text, error, false);
                    }
                }
                catch (TaskCanceledException)
                {
                    done("", "Request timeout", true);
                }
                catch (Exception e)
                {
                    done("", e.GetBaseException().Message, true);
                }
            });
        }
    }

    // Legacy request; `yield return www` waits until it is done.
    public class WWW : AsyncOperation, IDisposable
    {
        public string text { get; private set; }
        public string error { get; private set; }

        public WWW(string url)
        {
            WebClient.Get(url, (t, e, network) =>
            {
                text = t;
                error = e;
                Thread.MemoryBarrier();
                progress = 1f;
                isDone = true;
            });
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        // The returned operation is done when the response (or the error) is in.
        public AsyncOperation SendWebRequest()
        {
            AsyncOperation operation = new AsyncOperation();
            WebClient.Get(url, (t, e, network) =>
            {
                downloadHandler.text = t;
                error = e;
                isNetworkError = network;
                isHttpError = !network && e != null;
                Thread.MemoryBarrier();
                operation.progress = 1f;
                operation.isDone = true;
            });
            return operation;
        }

        public void Dispose()
        {
        }
    }
}
