namespace CommLayerInterface
{
    /// <summary>
    /// A group of communication settings.
    /// </summary>
    public class CommunicationSettingGroup
    {
        public ItemValue[] Values { get; set; }
    }
}
