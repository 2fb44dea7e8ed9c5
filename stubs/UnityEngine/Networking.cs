// Stands in for the Unity engine: UnityEngine.Networking (UnityWebRequest as a real, synchronous System.Net.Http request).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine.Networking
{
	public class UploadHandler
	{
		public byte[] data { get; protected set; }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}

	public class DownloadHandler
	{
		public byte[] data { get; internal set; }
		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public sealed class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest : IDisposable
	{
		/// <summary>
		/// This stub drops a request after 10 seconds and reports it as a network error, while a
		/// UnityWebRequest has no timeout unless its timeout field is set.
		/// </summary>
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

		public string url;
		public string method;
		public UploadHandler uploadHandler;
		public DownloadHandler downloadHandler;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public long responseCode { get; private set; }
		// Nothing answered (no connection, bad address, timeout).
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get { return responseCode >= 400; } }

		public void SetRequestHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		// Performs the request now; the operation it gives is already done.
		public UnityWebRequestAsyncOperation Send()
		{
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url))
				{
					if (uploadHandler != null && uploadHandler.data != null)
						request.Content = new ByteArrayContent(uploadHandler.data);
					foreach (KeyValuePair<string, string> header in headers)
					{
						if (request.Content != null && header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
							request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
						else
							request.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
					using (HttpResponseMessage response = client.Send(request))
					{
						responseCode = (long)response.StatusCode;
						byte[] body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if (downloadHandler != null)
							downloadHandler.data = body;
					}
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is InvalidOperationException || e is UriFormatException || e is System.IO.IOException)
			{
				isNetworkError = true;
				responseCode = 0;
			}
			return new UnityWebRequestAsyncOperation { isDone = true };
		}

		// The request and its response are released in Send; nothing is left to release.
		public void Dispose()
		{
		}
	}
}
