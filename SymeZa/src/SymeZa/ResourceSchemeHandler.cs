/*
 * Serves resource: scheme requests from resources embedded in the executing assembly. Each lookup
 * runs on a background task, and the result is reported through the request callback. The MIME
 * type is chosen from the file extension, and any extension not listed is sent as a generic binary
 * stream.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using CefSharp;

namespace SymeZa
{
	public class ResourceSchemeHandler : ResourceHandler
	{
		public override bool ProcessRequestAsync(IRequest request, ICallback callback)
		{
			Task.Run(() =>
			{
				using (callback)
				{
					var uri = new Uri(request.Url);
					var fileName = uri.Authority + uri.AbsolutePath;

					// The resources are embedded in this assembly.
					var assembly = Assembly.GetExecutingAssembly();

					var resourceName = assembly.GetName().Name + "." + fileName.Replace("/", ".");

					if (assembly.GetManifestResourceInfo(resourceName) != null)
					{
						Stream = assembly.GetManifestResourceStream(resourceName);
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

			// Returning true marks the request as handled. The task later calls Continue once the
			// stream is set, or calls Cancel when no embedded resource matches.
			return true;
		}
	}
}
