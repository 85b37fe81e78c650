namespace LblModule
{
    /// <summary>
    /// The items a label can show; a label lists them in the order they are to appear.
    /// </summary>
    public enum LabelContentItem
    {
        LampPower1,
        LampPower2,
        Device1,
        Device2,
        DateOfManufacture,
        Id,
        Version,
        QrCode
    }
}
