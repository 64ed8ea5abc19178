// Stand-in for Unity's WWW: a real HTTP GET through HttpClient, which honours the http_proxy
// setting. A coroutine that yields it resumes once it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		private static readonly HttpClient _client = new HttpClient();
		private readonly Task<string> _request;

		public WWW(string url)
		{
			_request = _client.GetStringAsync(url);
		}

		public bool isDone { get { return _request.IsCompleted; } }
		public string text { get { return _request.IsCompletedSuccessfully ? _request.Result : ""; } }
		public string error { get { return _request.IsFaulted ? _request.Exception.InnerException.Message : null; } }
	}
}
