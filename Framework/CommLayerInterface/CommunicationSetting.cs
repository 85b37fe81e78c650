namespace CommLayerInterface
{
    /// <summary>
    /// The settings of an interface as a tree to choose in: groups of values, each value offering
    /// items. The first group's first value offers the interfaces; an interface's first item
    /// offers its ports.
    /// </summary>
    public class CommunicationSetting
    {
        public CommunicationSettingGroup[] Groups { get; set; }
    }
}
