// Part of the engine stand-in: web requests (real HTTP through HttpClient) and their forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] body = new byte[0];
		Texture2D image;

		public WWW(string url) : this(url, null, (Hashtable)null) { }
		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Hashtable)null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			responseHeaders = new Dictionary<string, string>();
			task = Send(url, postData, headers);
		}

		async Task Send(string url, byte[] postData, Hashtable headers)
		{
			try
			{
				if (url.StartsWith("file://")) { body = File.ReadAllBytes(url.Substring(7)); return; }
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (DictionaryEntry h in headers)
						if (!request.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString()) && request.Content != null)
						{
							request.Content.Headers.Remove(h.Key.ToString());
							request.Content.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString());
						}
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
				{
					body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					var all = response.Headers.Concat(response.Content.Headers);
					lock (responseHeaders)
						foreach (var h in all) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Reads 0 until the request ends and 1 after, unlike Unity, which reports the fraction
		/// downloaded so far.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; }
		public byte[] bytes { get { task.Wait(); return body; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return TextureOf(); } }
		public Texture2D textureNonReadable { get { return TextureOf(); } }
		/// <summary>
		/// Both texture properties share one cached, readable texture here. Unity instead makes a
		/// new Texture2D on each call, and a non-readable one for textureNonReadable.
		/// </summary>
		Texture2D TextureOf()
		{
			if (image == null) { image = new Texture2D(2, 2); image.LoadImage(bytes); }
			return image;
		}
		public AssetBundle assetBundle { get { return AssetBundle.CreateFromMemoryImmediate(bytes, url); } }
		/// <summary>
		/// Does nothing here, unlike Unity, where Dispose aborts a running request.
		/// </summary>
		public void Dispose() { }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }

	}

	/// Form fields, sent url-encoded.
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public Hashtable headers { get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}
}
