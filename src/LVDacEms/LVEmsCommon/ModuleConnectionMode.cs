namespace RaltaLia.LVDacEms.LVEmsCommon
{
    /// <summary>
    /// How a module runs: on its own, or inside its parent program.
    /// </summary>
    public enum ModuleConnectionMode
    {
        Standalone,
        Integrated
    }
}
