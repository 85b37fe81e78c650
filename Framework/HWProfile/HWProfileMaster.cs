namespace HWProfile
{
    /// <summary>
    /// The profile of the running application, set once by the start.
    /// </summary>
    public static class HWProfileMaster
    {
        public static ApplicationProfile ApplicationProfile { get; set; }
    }
}
