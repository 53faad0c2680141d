// Stand-in for UnityEngine.WWW (the Unity 5 download, over HttpClient) and Ping (over System.Net.NetworkInformation.Ping), both running on a background task.
using System;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>A GET of the URL (http, https or file), begun at once; yield it in a coroutine to wait until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient _client = new HttpClient();

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private volatile bool _isDone;
        private volatile string _error;
        private volatile byte[] _bytes = new byte[0];
        private int _bytesDownloaded;

        public WWW(string url)
        {
            Task.Run(() => Download(url, _cancel.Token));
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        public override bool keepWaiting
        {
            get { return !_isDone; }
        }

        /// <summary>Null on success; else "404 Not Found" for an HTTP error status, or the failure's message.</summary>
        public string error
        {
            get { return _error; }
        }

        /// <summary>What came back (also for an HTTP error); empty until done.</summary>
        public byte[] bytes
        {
            get { return _isDone ? _bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public int bytesDownloaded
        {
            get { return Volatile.Read(ref _bytesDownloaded); }
        }

        /// <summary>Stops the download if it is still running.</summary>
        public void Dispose()
        {
            _cancel.Cancel();
        }

        private async Task Download(string address, CancellationToken cancel)
        {
            try
            {
                Uri uri = new Uri(address);
                if (uri.IsFile)
                {
                    byte[] data = await File.ReadAllBytesAsync(uri.LocalPath, cancel);
                    Volatile.Write(ref _bytesDownloaded, data.Length);
                    _bytes = data;
                    return;
                }
                using (HttpResponseMessage response = await _client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancel))
                using (Stream stream = await response.Content.ReadAsStreamAsync(cancel))
                using (MemoryStream body = new MemoryStream())
                {
                    byte[] buffer = new byte[16384];
                    int read;
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, cancel)) > 0)
                    {
                        body.Write(buffer, 0, read);
                        Interlocked.Add(ref _bytesDownloaded, read);
                    }
                    _bytes = body.ToArray();
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            finally
            {
                _isDone = true;
            }
        }
    }

    /// <summary>An ICMP echo to the address, sent at once; time is the round trip in ms, -1 until done or when it failed.</summary>
    public sealed class Ping
    {
        private readonly System.Net.NetworkInformation.Ping _ping = new System.Net.NetworkInformation.Ping();
        private volatile bool _isDone;
        private volatile int _time = -1;

        public Ping(string address)
        {
            Task.Run(() => Send(address));
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        public int time
        {
            get { return _time; }
        }

        public void DestroyPing()
        {
            _ping.Dispose();
        }

        private async Task Send(string address)
        {
            try
            {
                PingReply reply = await _ping.SendPingAsync(address, 5000);
                if (reply.Status == IPStatus.Success)
                {
                    _time = (int)reply.RoundtripTime;
                }
            }
            catch (Exception)
            {
                _time = -1;
            }
            finally
            {
                _isDone = true;
            }
        }
    }
}
