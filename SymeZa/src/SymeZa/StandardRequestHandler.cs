/*
 * Decides how the embedded browser handles navigation and other browser events. Pages on the local
 * and resource schemes, or URLs containing SymeZaApp.InBrowserURL, stay in the browser. Other URLs
 * are cancelled and, when they are http, https or mailto, opened by the operating system instead.
 * Certificate, credential, client-certificate and quota callbacks are refused, and a crashed
 * plugin or render process throws.
 */
using CefSharp;
using System;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Windows;

namespace SymeZa
{
	public class StandardRequestHandler : IRequestHandler
	{
		internal static bool IsExternalLink(string url)
		{
			Uri target;
			// Only absolute URLs with the http, https or mailto scheme count as external; a
			// relative path or a file: URL returns false.
			return Uri.TryCreate(url, UriKind.Absolute, out target)
				&& (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps || target.Scheme == Uri.UriSchemeMailto);
		}

		public bool OnBeforeBrowse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, bool isRedirect)
		{
			// A check have to be done here for the following condition:
			//
			// 1. A hyperlink is tagged to client ui internal I/O call
			// 2. A hyperlink is meant to be opened internaly because of following internal addressing convention
			//
			var sUrl = request.Url;

			// The test is a plain prefix check, so any local: or resource: URL skips the
			// InBrowserURL test and always loads.
			if (!sUrl.StartsWith("local:") && !sUrl.StartsWith("resource:"))
			{
				if ( !sUrl.Contains(SymeZaApp.InBrowserURL) )
				{
					// Because this library is very bugged we rerout this process call
					// to the Operating Systems process manager.
					if (IsExternalLink(sUrl))
					{
						Process webProcess = new Process();
						webProcess.StartInfo.CreateNoWindow = true;
						webProcess.StartInfo.FileName = sUrl;
						webProcess.Start();
					}

					// Returning true cancels the navigation in the browser even when the link was
					// not external, so URLs on other schemes are silently dropped.
					return true;
				}
			}

			// Returning false lets the browser carry on with the navigation.
			return false;
		}

		public bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture) { return false; }

		public bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
		{
			// Disposing the callback unused and returning false makes CefSharp cancel the request
			// instead of accepting the certificate.
			callback.Dispose();
			return false;
		}

		public void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath)
		{
			throw new Exception("Plugin crashed!");
		}

		public CefReturnValue OnBeforeResourceLoad(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
		{
			return CefReturnValue.Continue;
		}

		public bool GetAuthCredentials(IWebBrowser browserControl, IBrowser browser, IFrame frame, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
		{
			// Returning false cancels the authentication request, so pages that ask for
			// credentials fail to load.
			callback.Dispose();
			return false;
		}

		public bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
		{
			callback.Dispose();
			return false;
		}

		public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
		{
			throw new Exception("Browser render process is terminated!");
		}

		public bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
		{
			// Returning false cancels the storage quota request.
			callback.Dispose();
			return false;
		}

		public void OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl)
		{
			var sUrl = newUrl;
		}

		public bool OnProtocolExecution(IWebBrowser browserControl, IBrowser browser, string url)
		{
			// Returning true asks CEF to pass URLs starting with mailto to the operating system;
			// any other unknown protocol is not executed.
			return (url.StartsWith("mailto"));
		}

		public void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser) { }

		public bool OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response) { return false; }

		public IResponseFilter GetResourceResponseFilter(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response) { return null; }

		public void OnResourceLoadComplete(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength) { }
	}
}
