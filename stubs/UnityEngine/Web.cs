// Stand-in for the game engine's web requests (UnityEngine WWW, WWWForm): real HTTP through HttpClient, asynchronous.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public WWWForm() { }

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW : IDisposable
	{
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		volatile string err;
		volatile string body;

		// Posts the form's fields (url-encoded) when there is a form, else GETs. A new HttpClient per
		// request, so HttpClient.DefaultProxy or the http_proxy setting routes it.
		public WWW(string url, WWWForm form)
		{
			List<KeyValuePair<string, string>> fields = form == null ? null : new List<KeyValuePair<string, string>>(form.fields);
			Task.Run(async () =>
			{
				try
				{
					using (HttpClient client = new HttpClient())
					using (HttpResponseMessage response = fields != null
						? await client.PostAsync(url, new FormUrlEncodedContent(fields), cancel.Token)
						: await client.GetAsync(url, cancel.Token))
					{
						body = await response.Content.ReadAsStringAsync(cancel.Token);
						if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e.Message; }
				done = true;
			});
		}

		public bool isDone { get { return done; } }

		public string error { get { return done ? err : null; } }

		public string text { get { return done ? body ?? "" : ""; } }

		public void Dispose() { cancel.Cancel(); }
	}
}
