namespace EditAnyString.Providers
{
    /// <summary>
    /// Tells whether the current user may edit strings; the host program provides it.
    /// </summary>
    public interface IEASEditAuthorizationProvider
    {
        bool CanEdit { get; }
    }
}
