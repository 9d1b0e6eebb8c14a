// Stand-in for CefSharp's WPF browser control (see Cef.cs): setting Address asks the RequestHandler (true cancels), then an
// http(s) address is fetched, or a registered scheme's handler answers, and the answer is shown as text; other addresses are
// shown as they are.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
	public class ChromiumWebBrowser : ContentControl, IWebBrowser
	{
		private string address;

		public IRequestHandler RequestHandler { get; set; }
		public ILifeSpanHandler LifeSpanHandler { get; set; }

		public string Address
		{
			get { return address; }
			set { address = value; Load(value); }
		}

		private void Load(string url)
		{
			var request = new Request { Url = url };
			// Browser and frame are passed as null here; CefSharp passes the real objects.
			if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, null, null, request, false))
				return;

			ISchemeHandlerFactory factory;
			var scheme = url.Contains(":") ? url.Substring(0, url.IndexOf(':')) : "";
			if (scheme == Uri.UriSchemeHttp || scheme == Uri.UriSchemeHttps)
			{
				var client = new WebClient { Encoding = Encoding.UTF8 };
				client.DownloadStringCompleted += (s, e) => Show(e.Error == null ? e.Result : e.Error.Message);
				client.DownloadStringAsync(new Uri(url));
				return;
			}
			if (!Cef.SchemeHandlers.TryGetValue(scheme, out factory))
			{
				Content = url;
				return;
			}

			var handler = factory.Create(null, null, scheme, request);
			handler.ProcessRequestAsync(request, new Callback(this, handler));
		}

		private void Show(string text)
		{
			Dispatcher.BeginInvoke(new Action(() => Content = new TextBox { Text = text, IsReadOnly = true, TextWrapping = System.Windows.TextWrapping.Wrap }));
		}

		private class Request : IRequest
		{
			public string Url { get; set; }
		}

		private class Callback : ICallback
		{
			private readonly ChromiumWebBrowser owner;
			private readonly IResourceHandler handler;

			public Callback(ChromiumWebBrowser owner, IResourceHandler handler)
			{
				this.owner = owner;
				this.handler = handler;
			}

			public void Continue()
			{
				using (var reader = new StreamReader(handler.Stream))
					owner.Show(reader.ReadToEnd());
			}

			public void Cancel()
			{
				owner.Dispatcher.BeginInvoke(new Action(() => owner.Content = null));
			}

			public void Dispose() { }
		}
	}
}
