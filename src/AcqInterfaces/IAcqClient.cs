namespace RaltaLia.AcqInterfaces
{
    /// <summary>
    /// Client side of the acquisition: what a module keeps of the thread that receives its data.
    /// </summary>
    public interface IAcqClient
    {
    }
}
