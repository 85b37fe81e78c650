namespace NetworkLayout
{
    /// <summary>
    /// The identification of a device read over NFC.
    /// </summary>
    public class NfcNodeInfo : NodeInfo
    {
        /// <summary>
        /// The 12NC two digits a byte, so that its hex text is the code.
        /// </summary>
        public byte[] TwelveNumberedCode { get; set; }
    }
}
