namespace OMS.Navigation.Listener.Navigation
{
    /// <summary>
    /// Navigation listener interface.
    /// </summary>
    public interface INavigationListener
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        void Dispose();
    }
}
