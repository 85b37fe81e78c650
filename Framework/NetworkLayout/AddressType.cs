namespace NetworkLayout
{
    /// <summary>
    /// How an address names a device. IpAddress comes first: an item that keeps it is sent to the
    /// node it was started on.
    /// </summary>
    public enum AddressType
    {
        IpAddress,
        ShortAddress,
        Broadcast
    }
}
