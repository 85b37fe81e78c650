namespace HWProfile
{
    /// <summary>
    /// The application a run of the program belongs to; identification and logging behave per
    /// profile.
    /// </summary>
    public enum ApplicationProfile
    {
        Application,
        Cli_No_Gui,
        MultiOneExpress,
        Plugin,
        Production,
        ScriptTool,
        Workflow
    }
}
