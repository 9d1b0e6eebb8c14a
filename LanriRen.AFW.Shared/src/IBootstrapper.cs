namespace LanriRen.AFW.Shared
{
    /// <summary>
    /// A top-level bootstrapper for an application.
    /// </summary>
    public interface IBootstrapper
    {
        /// <summary>
        /// Starts the application; Shutdown is its counterpart.
        /// </summary>
        void Boot();
        void Shutdown();
    }
}
