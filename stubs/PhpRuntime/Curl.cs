// Stand-in for the Phalanger runtime's PHP.Library.Curl: PHP's curl_ functions over .NET's HttpClient,
// with only the options and members that src/ uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using PHP.Core;
using Convert = PHP.Core.Convert;

namespace PHP.Library.Curl
{
	public enum CurlOption
	{
		CURLOPT_URL, CURLOPT_POST, CURLOPT_POSTFIELDS, CURLOPT_HEADER, CURLOPT_TIMEOUT, CURLOPT_CONNECTTIMEOUT,
		CURLOPT_FOLLOWLOCATION, CURLOPT_RETURNTRANSFER, CURLOPT_HTTP_VERSION, CURLOPT_HTTPHEADER, CURLOPT_USERAGENT
	}

	public static class Curl
	{
		sealed class CurlHandle : PhpResource
		{
			public readonly Dictionary<CurlOption, object> Options = new Dictionary<CurlOption, object>();
			public int Errno;
			public string Error = "";

			public object this[CurlOption option] { get { object value; return Options.TryGetValue(option, out value) ? value : null; } }
		}

		public static object Init() { return new CurlHandle(); }

		public static bool SetOpt(PhpResource ch, CurlOption option, object value)
		{
			((CurlHandle)ch).Options[option] = value;
			// Any option and any value are stored and true is returned, where curl_setopt returns
			// false for a value it rejects.
			return true;
		}

		/// <summary>curl_exec(): the reply's body with RETURNTRANSFER, else it is printed and true; false on a failure.</summary>
		public static object Execute(PhpResource ch)
		{
			CurlHandle h = (CurlHandle)ch;
			h.Errno = 0;
			h.Error = "";
			TimeSpan connectTimeout = Seconds(h[CurlOption.CURLOPT_CONNECTTIMEOUT]), timeout = Seconds(h[CurlOption.CURLOPT_TIMEOUT]);
			SocketsHttpHandler handler = new SocketsHttpHandler { AllowAutoRedirect = Convert.ObjectToBoolean(h[CurlOption.CURLOPT_FOLLOWLOCATION]), ConnectTimeout = connectTimeout };
			// A URL that Uri can't parse, an unset one included, throws here, where curl_exec
			// returns false and sets an error number.
			Uri url = new Uri(Convert.ObjectToString(h[CurlOption.CURLOPT_URL]));
			object fields = h[CurlOption.CURLOPT_POSTFIELDS];
			HttpRequestMessage request = new HttpRequestMessage(Convert.ObjectToBoolean(h[CurlOption.CURLOPT_POST]) || fields != null ? HttpMethod.Post : HttpMethod.Get, url);
			request.Version = Convert.ObjectToString(h[CurlOption.CURLOPT_HTTP_VERSION]) == "1" ? HttpVersion.Version10 : HttpVersion.Version11;
			PhpArray form = fields as PhpArray;
			if (form != null)
			{
				MultipartFormDataContent content = new MultipartFormDataContent();
				IDictionaryEnumerator e = form.GetForeachEnumerator(true, false, null);
				while (e.MoveNext()) content.Add(new StringContent(Convert.ObjectToString(e.Value)), Convert.ObjectToString(e.Key));
				request.Content = content;
			}
			else if (fields != null)
				request.Content = new StringContent(Convert.ObjectToString(fields), Encoding.UTF8, "application/x-www-form-urlencoded");
			PhpArray headers = h[CurlOption.CURLOPT_HTTPHEADER] as PhpArray;
			if (headers != null)
			{
				IDictionaryEnumerator e = headers.GetForeachEnumerator(true, false, null);
				while (e.MoveNext())
				{
					string[] header = Convert.ObjectToString(e.Value).Split(new[] { ':' }, 2);
					string name = header[0].Trim(), value = header.Length == 2 ? header[1].Trim() : "";
					if (value != "")
					{
						if (!request.Headers.TryAddWithoutValidation(name, value) && request.Content != null)
							request.Content.Headers.TryAddWithoutValidation(name, value);
					}
					else if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase))
						request.Headers.ExpectContinue = false; // "Expect:" with no value: no 100-continue, as in curl.
				}
			}
			if (h[CurlOption.CURLOPT_USERAGENT] != null) request.Headers.TryAddWithoutValidation("User-Agent", Convert.ObjectToString(h[CurlOption.CURLOPT_USERAGENT]));
			try
			{
				using (HttpClient client = new HttpClient(handler) { Timeout = timeout })
				using (HttpResponseMessage response = client.Send(request))
				{
					string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					// CURLOPT_HEADER is never read, so the reply's headers are left out even when
					// it is set; curl puts them before the body.
					if (Convert.ObjectToBoolean(h[CurlOption.CURLOPT_RETURNTRANSFER])) return body;
					Console.Out.Write(body);
					return true;
				}
			}
			catch (HttpRequestException e) when (e.InnerException is SocketException)
			{
				h.Errno = 7;
				h.Error = "Failed to connect to " + url.Host + " port " + url.Port + ": " + e.InnerException.Message;
			}
			catch (OperationCanceledException)
			{
				h.Errno = 28;
				h.Error = "Operation timed out after " + (long)timeout.TotalMilliseconds + " milliseconds";
			}
			catch (HttpRequestException e)
			{
				h.Errno = 56;
				h.Error = e.Message;
			}
			return false;
		}

		/// <summary>A number of seconds; 0 or none means no limit, as in curl.</summary>
		static TimeSpan Seconds(object value)
		{
			double seconds = Convert.ObjectToDouble(value);
			return seconds > 0 ? TimeSpan.FromSeconds(seconds) : System.Threading.Timeout.InfiniteTimeSpan;
		}

		public static object Errno(PhpResource ch) { return ((CurlHandle)ch).Errno; }

		public static object Error(PhpResource ch) { return ((CurlHandle)ch).Error; }

		public static void Close(PhpResource ch) { ((CurlHandle)ch).Options.Clear(); }
	}
}
