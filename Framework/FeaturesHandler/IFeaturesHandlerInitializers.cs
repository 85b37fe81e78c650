namespace FeaturesHandler
{
    /// <summary>
    /// What the feature handlers of a device are initialised with; set up once when the system is
    /// prepared.
    /// </summary>
    public interface IFeaturesHandlerInitializers
    {
    }
}
