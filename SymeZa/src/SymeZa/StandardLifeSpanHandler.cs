/*
 * Blocks every browser popup. A link that would open a new window is handed to the operating
 * system when it is an http, https or mailto URL, and is dropped otherwise.
 */
using CefSharp;
using System.Diagnostics;

namespace SymeZa
{
	public class StandardLifeSpanHandler : ILifeSpanHandler
	{
		bool ILifeSpanHandler.OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
		{
			newBrowser = null;

			// Because this library is very bugged we rerout this process call
			// to the Operating Systems process manager.
			if (StandardRequestHandler.IsExternalLink(targetUrl))
			{
				// Starting a process with the URL as its file name opens it in the system's
				// default browser or mail client.
				Process webProcess = new Process();
				webProcess.StartInfo.CreateNoWindow = true;
				webProcess.StartInfo.FileName = targetUrl;
				webProcess.Start();
			}

			// Returning true cancels the popup in every case, so no second browser window is ever
			// created.
			return true;
		}

		void ILifeSpanHandler.OnAfterCreated(IWebBrowser browserControl, IBrowser browser) { }

		bool ILifeSpanHandler.DoClose(IWebBrowser browserControl, IBrowser browser)
		{
			return false;
		}

		public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser) {}
	}
}
