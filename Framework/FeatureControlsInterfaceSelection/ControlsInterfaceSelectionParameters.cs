namespace FeatureControlsInterfaceSelection
{
    /// <summary>
    /// Names of the controls interface selection feature's view model items.
    /// </summary>
    public static class ControlsInterfaceSelectionParameters
    {
        public const string OverrideInterfacesEnabled = "OverrideInterfacesEnabled";

        public const string OverrideInterfaces = "OverrideInterfaces";

        public const string AvailableInterfaces = "AvailableInterfaces";

        public const string SelectedInterface = "SelectedInterface";
    }
}
