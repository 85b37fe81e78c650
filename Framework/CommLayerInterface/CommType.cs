namespace CommLayerInterface
{
    /// <summary>
    /// The kind of communication a device is reached over.
    /// </summary>
    public enum CommType
    {
        Dali,
        Nfc,
        Standard,
        USBCOM,
        Util
    }
}
