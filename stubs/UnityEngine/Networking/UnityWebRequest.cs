// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity is not rebuilt here): real HTTP through one shared
// HttpClient. The answer arrives on a thread-pool thread and is published as one finished record; the game's
// thread sees it when it asks (isDone, or the coroutine that yields the operation), so completion, and the
// operation's completed event, happen on the game's thread as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		private const string kHttpVerbGET = "GET";

		private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false })
		{
			Timeout = Timeout.InfiniteTimeSpan
		};

		// What came back; set once, by the request task.
		private sealed class Response
		{
			public long code;
			public Dictionary<string, string> headers;
			public string error;
		}

		private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private Response response;
		private CancellationTokenSource cancellation;
		private UnityWebRequestAsyncOperation operation;
		private volatile bool aborted;

		public UnityWebRequest()
		{
			method = kHttpVerbGET;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerBuffer() };
		}

		public string url { get; set; }
		public string method { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		// Seconds; 0 means no limit.
		public int timeout { get; set; }

		private Response Finished
		{
			get { return Volatile.Read(ref response); }
		}

		public long responseCode
		{
			get { Response r = Finished; return r == null ? 0 : r.code; }
		}

		// Null on success; set for a connection failure, a timeout or an HTTP error status.
		public string error
		{
			get { Response r = Finished; return r == null ? null : r.error; }
		}

		public bool isDone
		{
			get { return operation != null && operation.isDone; }
		}

		public void SetRequestHeader(string name, string value)
		{
			requestHeaders[name] = value;
		}

		// Header names are matched ignoring case; null when the answer has no such header.
		public string GetResponseHeader(string name)
		{
			Response r = Finished;
			if (r == null || r.headers == null) return null;
			return r.headers.TryGetValue(name, out string value) ? value : null;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; create a new one to send again");
			operation = new UnityWebRequestAsyncOperation(this);
			cancellation = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
			HttpRequestMessage message;
			try
			{
				message = BuildMessage();
			}
			catch (Exception exception)
			{
				Finish(new Response { error = exception.Message }, null);
				return operation;
			}
			CancellationToken token = cancellation.Token;
			Task.Run(() => Send(message, token));
			return operation;
		}

		internal bool HasFinished
		{
			get { return Finished != null; }
		}

		private HttpRequestMessage BuildMessage()
		{
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? kHttpVerbGET : method), url);
			if (uploadHandler != null && uploadHandler.data != null)
			{
				message.Content = new ByteArrayContent(uploadHandler.data);
				if (!string.IsNullOrEmpty(uploadHandler.contentType))
				{
					message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
				}
			}
			foreach (KeyValuePair<string, string> header in requestHeaders)
			{
				if (message.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
				{
					message.Content.Headers.Remove(header.Key);
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				else
				{
					message.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			return message;
		}

		private async Task Send(HttpRequestMessage message, CancellationToken token)
		{
			try
			{
				using (message)
				using (HttpResponseMessage answer = await client.SendAsync(message, token).ConfigureAwait(false))
				{
					byte[] body = await answer.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
					Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					AddHeaders(headers, answer.Headers);
					AddHeaders(headers, answer.Content.Headers);
					long code = (long)answer.StatusCode;
					bool ok = code < 400;
					Finish(new Response
					{
						code = code,
						headers = headers,
						error = ok ? null : "HTTP/1.1 " + code + " " + answer.ReasonPhrase
					}, body);
				}
			}
			catch (OperationCanceledException)
			{
				Finish(new Response { error = aborted ? "Request aborted" : "Request timeout" }, null);
			}
			catch (Exception exception)
			{
				Exception inner = exception;
				while (inner.InnerException != null) inner = inner.InnerException;
				Finish(new Response { error = "Cannot connect to destination host (" + inner.Message + ")" }, null);
			}
		}

		private static void AddHeaders(Dictionary<string, string> into, HttpHeaders headers)
		{
			foreach (KeyValuePair<string, IEnumerable<string>> header in headers)
			{
				into[header.Key] = string.Join(", ", header.Value);
			}
		}

		// The body first, the record last: whoever sees the record also sees the body.
		private void Finish(Response finished, byte[] body)
		{
			if (downloadHandler != null) downloadHandler.Receive(body ?? new byte[0]);
			Volatile.Write(ref response, finished);
		}

		private void Abort()
		{
			if (operation == null || HasFinished) return;
			aborted = true;
			cancellation?.Cancel();
		}

		public void Dispose()
		{
			Abort();
		}
	}

	/// <summary>
	/// Done once the request has its answer. A coroutine that yields it polls it once a frame, like a nested
	/// routine (it is an enumerator for that), and goes on in the frame the answer is seen.
	/// </summary>
	public class UnityWebRequestAsyncOperation : AsyncOperation, IEnumerator
	{
		private readonly UnityWebRequest webRequest;

		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			webRequest = request;
		}

		public new bool isDone
		{
			get
			{
				Poll();
				return base.isDone;
			}
		}

		private void Poll()
		{
			if (!base.isDone && webRequest.HasFinished) SetDone();
		}

		object IEnumerator.Current
		{
			get { return null; }
		}

		bool IEnumerator.MoveNext()
		{
			Poll();
			return !base.isDone;
		}

		void IEnumerator.Reset()
		{
		}
	}

	public class UploadHandler
	{
		public byte[] data { get; protected set; }
		public string contentType { get; set; }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			this.data = data;
		}
	}

	public class DownloadHandler
	{
		private byte[] m_Data;

		public byte[] data
		{
			get { return Volatile.Read(ref m_Data); }
		}

		// The body read as UTF-8; empty until the answer is in.
		public string text
		{
			get
			{
				byte[] body = data;
				return body == null ? string.Empty : System.Text.Encoding.UTF8.GetString(body);
			}
		}

		internal void Receive(byte[] body)
		{
			Volatile.Write(ref m_Data, body);
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}
}
