namespace ConnectedWebParts
{
    /// <summary>
    /// Simple interface that provides the configuration data to be provided
    /// from the ConfigurationProvider to the ConfigurationConsumer
    /// </summary>
    public interface IConfigurationProvider
    {
        string PictureLibraryName { get; set; }
        string ImageFileName { get; set; }
    }
}
