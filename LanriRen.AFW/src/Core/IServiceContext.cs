namespace LanriRen.AFW.Core
{
	using System.Security.Principal;

	/// <summary>
	/// The context a service runs in: who calls it, its state and its settings.
	/// </summary>
	public interface IServiceContext
	{
		IIdentity Identity { get; }

		object State { get; }

		object Settings { get; }
	}
}
