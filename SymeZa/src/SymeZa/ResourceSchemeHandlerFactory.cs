/*
 * Internal factory that gives CefSharp a new ResourceSchemeHandler for every request on the
 * resource scheme.
 */
using CefSharp;
using SymeZa;

namespace SymeZa
{
	internal class ResourceSchemeHandlerFactory : ISchemeHandlerFactory
	{
		public static string SchemeName { get { return "resource"; } }

		public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
		{
			return new ResourceSchemeHandler();
		}
	}
}
