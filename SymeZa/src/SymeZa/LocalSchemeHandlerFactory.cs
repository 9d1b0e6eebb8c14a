/*
 * Gives CefSharp a new LocalSchemeHandler for each local: request, because each handler holds that
 * request's response stream.
 */
using CefSharp;

namespace SymeZa
{
	public class LocalSchemeHandlerFactory : ISchemeHandlerFactory
	{
		public static string SchemeName { get { return "local"; } }

		public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
		{
			return new LocalSchemeHandler();
		}
	}
}
