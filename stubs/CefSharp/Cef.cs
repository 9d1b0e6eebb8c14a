// Stand-in for the CefSharp embedded browser engine (not to be had here): the interfaces, ResourceHandler base and enums that
// SymeZa's scheme, request and life-span handlers use, scheme registration (CefSettings, CefCustomScheme, Cef.Initialize) and a
// plain WPF ChromiumWebBrowser that asks the request handler, fetches http(s) addresses or serves registered schemes through
// their handlers and shows the answer as text. It renders no web pages.
using System;
using System.Collections.Generic;
using System.IO;

namespace CefSharp
{
	public interface IWebBrowser { }
	public interface IBrowser { }
	public interface IFrame { }
	public interface IPopupFeatures { }
	public interface IWindowInfo { }
	public interface IBrowserSettings { }
	public interface ISslInfo { }
	public interface IResponse { }
	public interface IResponseFilter { }

	public interface IRequest
	{
		string Url { get; }
	}

	public interface ICallback : IDisposable
	{
		void Continue();
		void Cancel();
	}

	public interface IRequestCallback : IDisposable { }
	public interface IAuthCallback : IDisposable { }
	public interface ISelectClientCertificateCallback : IDisposable { }

	public enum WindowOpenDisposition { }
	public enum CefErrorCode { }
	public enum CefTerminationStatus { }
	public enum UrlRequestStatus { }
	public enum CefReturnValue { Continue }

	public interface IResourceHandler
	{
		bool ProcessRequestAsync(IRequest request, ICallback callback);
		Stream Stream { get; }
	}

	/// <summary>Answers a request from <see cref="Stream"/> once the handler calls <see cref="ICallback.Continue"/>.</summary>
	public class ResourceHandler : IResourceHandler
	{
		public Stream Stream { get; set; }
		public string MimeType { get; set; }
		public long ResponseLength { get; set; }
		public int StatusCode { get; set; }

		public virtual bool ProcessRequestAsync(IRequest request, ICallback callback)
		{
			callback.Cancel();
			return true;
		}
	}

	public interface ISchemeHandlerFactory
	{
		IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
	}

	public interface IRequestHandler
	{
		bool OnBeforeBrowse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, bool isRedirect);
	}

	public interface ILifeSpanHandler
	{
		bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
		void OnAfterCreated(IWebBrowser browserControl, IBrowser browser);
		bool DoClose(IWebBrowser browserControl, IBrowser browser);
	}

	public class CefCustomScheme
	{
		public string SchemeName { get; set; }
		public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
	}

	public class CefSettings
	{
		internal readonly List<CefCustomScheme> Schemes = new List<CefCustomScheme>();

		public void RegisterScheme(CefCustomScheme scheme)
		{
			Schemes.Add(scheme);
		}
	}

	public static class Cef
	{
		internal static readonly Dictionary<string, ISchemeHandlerFactory> SchemeHandlers = new Dictionary<string, ISchemeHandlerFactory>(StringComparer.OrdinalIgnoreCase);

		public static bool Initialize(CefSettings settings)
		{
			foreach (var scheme in settings.Schemes)
				SchemeHandlers[scheme.SchemeName] = scheme.SchemeHandlerFactory;
			return true;
		}
	}
}
