using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using UnityEngine;

namespace HTTP
{
	/// <summary>
	/// A request that runs in the background once sent. Redirects are followed here, one by one, so
	/// uri always holds the address the request has reached, a store link included.
	/// </summary>
	public class Request
	{
		public Uri uri;
		public RequestState state = RequestState.Waiting;
		public Response response;
		public Exception exception;
		public volatile bool isDone;
		string method;
		WWWForm form;

		public Request(string method, string uri)
		{
			this.method = method;
			this.uri = new Uri(uri);
		}

		/// <summary>
		/// A POST of the form's fields.
		/// </summary>
		public Request(string uri, WWWForm form) : this("POST", uri)
		{
			this.form = form;
		}

		public void Send()
		{
			Task.Run(Run);
		}

		async Task Run()
		{
			state = RequestState.Reading;
			try
			{
				using (HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
				{
					for (int redirects = 0; ; redirects++)
					{
						HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri);
						if (form != null)
						{
							message.Content = new ByteArrayContent(form.data);
							foreach (var header in form.headers)
							{
								message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
						}
						HttpResponseMessage reply = await client.SendAsync(message);
						// A redirect is followed with a GET, as browsers do.
						if ((int)reply.StatusCode / 100 == 3 && reply.Headers.Location != null && redirects < 10)
						{
							uri = new Uri(uri, reply.Headers.Location);
							method = "GET";
							form = null;
							continue;
						}
						byte[] bytes = await reply.Content.ReadAsByteArrayAsync();
						response = new Response { Bytes = bytes, Text = Encoding.UTF8.GetString(bytes) };
						break;
					}
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			state = RequestState.Done;
			isDone = true;
		}
	}
}
