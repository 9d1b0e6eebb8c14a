// Stand-in for CefSharp's WPF browser control (see Cef.cs): setting Address asks the RequestHandler (true cancels), then a
// registered scheme's handler answers and its stream is shown as text; other addresses are shown as they are.
using System;
using System.IO;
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
			if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, null, null, request, false))
				return;

			ISchemeHandlerFactory factory;
			var scheme = url.Contains(":") ? url.Substring(0, url.IndexOf(':')) : "";
			if (!Cef.SchemeHandlers.TryGetValue(scheme, out factory))
			{
				Content = url;
				return;
			}

			var handler = factory.Create(null, null, scheme, request);
			handler.ProcessRequestAsync(request, new Callback(this, handler));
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
				string text;
				using (var reader = new StreamReader(handler.Stream))
					text = reader.ReadToEnd();
				owner.Dispatcher.BeginInvoke(new Action(() => owner.Content = new TextBox { Text = text, IsReadOnly = true, TextWrapping = System.Windows.TextWrapping.Wrap }));
			}

			public void Cancel()
			{
				owner.Dispatcher.BeginInvoke(new Action(() => owner.Content = null));
			}

			public void Dispose() { }
		}
	}
}
