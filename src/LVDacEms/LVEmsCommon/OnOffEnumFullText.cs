namespace RaltaLia.LVDacEms.LVEmsCommon
{
    /// <summary>
    /// State of an input, as shown and sent to the DAI controller.
    /// </summary>
    public enum OnOffEnumFullText
    {
        Off,
        On
    }
}
