/*
 * Base for service contexts: the constructor calls the abstract Initialize, so a derived class
 * sets Identity, State and Settings there before its own constructor body runs.
 */
namespace LanriRen.AFW.Core
{
	using System.Security.Principal;

	public abstract class AbstractServiceContext : IServiceContext
	{
		#region IServiceContext
		public IIdentity Identity { get; protected set; }

        public virtual object State { get; protected set; }
		
		public virtual object Settings { get; protected set; }
		#endregion

		#region Construction
		protected abstract void Initialize();

		protected AbstractServiceContext()
		{
			Initialize();
		}
		#endregion
	}
}
