/*
 * Serves local: scheme requests for CefSharp from files on disk. Each file is read on a background
 * task, and the result is reported through the request callback.
 */
using CefSharp;
using System;
using System.IO;
using System.Threading.Tasks;
using SymeZa;

namespace SymeZa
{
	public class LocalSchemeHandler : ResourceHandler
	{
		public override bool ProcessRequestAsync(IRequest request, ICallback callback)
		{
			Task.Run(() =>
			{
				using (callback)
				{
					var uri = new Uri(request.Url);
					var fileName = Uri.UnescapeDataString(uri.Authority + uri.AbsolutePath);

					if (File.Exists(fileName))
					{
						byte[] buffer = File.ReadAllBytes(fileName);
						Stream = new MemoryStream(buffer);
					}
					else
					{
						Stream = null;
					}

					if (Stream != null)
					{
						var extension = Path.GetExtension(fileName);
						switch (extension)
						{
							case ".html":
								MimeType = "text/html";
								break;

							case ".js":
								MimeType = "text/javascript";
								break;

							case ".png":
								MimeType = "image/png";
								break;

							case ".appcache":
							case ".manifest":
								MimeType = "text/cache-manifest";
								break;

							default:
								MimeType = "application/octet-stream";
								break;
						}
						ResponseLength = Stream.Length;
						StatusCode = (int)System.Net.HttpStatusCode.OK;
						callback.Continue();
					}
					else
					{
						callback.Cancel();
					}
				}
			});

			// Returning true tells CefSharp the request is being handled. The task later calls
			// Continue with the stream, MIME type and length set, or calls Cancel when the file is
			// missing.
			return true;
		}
	}
}
