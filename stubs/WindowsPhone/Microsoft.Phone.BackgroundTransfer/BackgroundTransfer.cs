// Stand-in for the phone's background transfer service (Microsoft.Phone.BackgroundTransfer): a queue
// of at most five requests kept for the app until it removes them. The phone runs them one at a time,
// in queue order, as its time passes (the host's wait); each really downloads over HTTP (through the
// phone's network setting, HttpClient.DefaultProxy) into its DownloadLocation in isolated storage and
// raises its status and progress events on the UI thread.
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Microsoft.Phone.BackgroundTransfer
{
    public enum TransferStatus
    {
        None, Transferring, Waiting, WaitingForWiFi, WaitingForExternalPower,
        WaitingForExternalPowerDueToBatterySaverMode, WaitingForNonVoiceBlockingNetwork, Completed
    }

    public enum TransferPreferences { None, AllowCellularAndBattery }

    public class BackgroundTransferEventArgs : EventArgs
    {
        public BackgroundTransferEventArgs(BackgroundTransferRequest request) { Request = request; }
        public BackgroundTransferRequest Request { get; private set; }
    }

    public sealed class BackgroundTransferRequest
    {
        internal readonly CancellationTokenSource Cancel = new CancellationTokenSource();
        internal bool Started;

        public BackgroundTransferRequest(Uri requestUri)
        {
            RequestUri = requestUri;
            RequestId = Guid.NewGuid().ToString();
            Method = "GET";
        }

        public string RequestId { get; private set; }
        public Uri RequestUri { get; private set; }
        public string Method { get; set; }
        public Uri DownloadLocation { get; set; }
        public string Tag { get; set; }
        public TransferPreferences TransferPreferences { get; set; }
        public TransferStatus TransferStatus { get; internal set; }
        public long StatusCode { get; internal set; }
        public long BytesReceived { get; internal set; }

        public event EventHandler<BackgroundTransferEventArgs> TransferStatusChanged;
        public event EventHandler<BackgroundTransferEventArgs> TransferProgressChanged;

        internal void SetStatus(TransferStatus status)
        {
            TransferStatus = status;
            TransferStatusChanged?.Invoke(this, new BackgroundTransferEventArgs(this));
        }

        internal void RaiseProgress() { TransferProgressChanged?.Invoke(this, new BackgroundTransferEventArgs(this)); }
    }

    public static class BackgroundTransferService
    {
        const int MaxRequests = 5;
        static readonly List<BackgroundTransferRequest> queue = new List<BackgroundTransferRequest>();

        /// <summary>A copy of the queue, so the app may remove requests while walking it.</summary>
        public static IEnumerable<BackgroundTransferRequest> Requests
        {
            get { lock (queue) return queue.ToArray(); }
        }

        public static BackgroundTransferRequest Find(string requestId)
        {
            lock (queue) return queue.FirstOrDefault(r => r.RequestId == requestId);
        }

        public static void Add(BackgroundTransferRequest request)
        {
            lock (queue)
            {
                if (queue.Count >= MaxRequests)
                    throw new InvalidOperationException("The background transfer queue is full.");
                if (queue.Any(r => r.RequestUri == request.RequestUri))
                    throw new InvalidOperationException("A request for this address is already queued.");
                queue.Add(request);
                request.TransferStatus = TransferStatus.Waiting;
            }
        }

        /// <summary>For the host: time passes on the phone, and the first waiting transfer runs.</summary>
        public static void RunNext()
        {
            BackgroundTransferRequest request;
            lock (queue)
            {
                request = queue.FirstOrDefault(r => r.TransferStatus == TransferStatus.Waiting && !r.Started);
                if (request == null) return;
                request.Started = true;
            }
            Dispatcher.UI.BeginWork();
            Task.Run(() => Transfer(request));
        }

        public static void Remove(BackgroundTransferRequest request)
        {
            lock (queue)
            {
                if (!queue.Remove(request))
                    throw new InvalidOperationException("The request is not in the queue.");
            }
            request.Cancel.Cancel();
        }

        static bool Queued(BackgroundTransferRequest request) { lock (queue) return queue.Contains(request); }

        /// <summary>Runs on the UI thread, and only while the request is still queued.</summary>
        static void OnUI(BackgroundTransferRequest request, Action a)
        {
            Dispatcher.UI.BeginInvoke(() => { if (Queued(request)) a(); });
        }

        static async Task Transfer(BackgroundTransferRequest request)
        {
            try
            {
                OnUI(request, () => request.SetStatus(TransferStatus.Transferring));
                long status = 0;
                byte[] body = null;
                try
                {
                    using (var client = new HttpClient())
                    using (var message = new HttpRequestMessage(new HttpMethod(request.Method), request.RequestUri))
                    using (var response = await client.SendAsync(message, request.Cancel.Token))
                    {
                        body = await response.Content.ReadAsByteArrayAsync(request.Cancel.Token);
                        status = (long)response.StatusCode;
                    }
                    // The body is written whatever the status, so an error answer's text lands in the file too.
                    if (Queued(request))
                        using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
                        using (var file = iso.CreateFile(request.DownloadLocation.OriginalString))
                            file.Write(body, 0, body.Length);
                }
                catch (Exception)
                {
                    if (request.Cancel.IsCancellationRequested) return;
                    status = 0;
                    body = null;
                }
                OnUI(request, () =>
                {
                    request.StatusCode = status;
                    if (body != null)
                    {
                        request.BytesReceived = body.Length;
                        request.RaiseProgress();
                    }
                    request.SetStatus(TransferStatus.Completed);
                });
            }
            finally
            {
                Dispatcher.UI.EndWork();
            }
        }
    }
}
