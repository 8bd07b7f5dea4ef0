/*
 * Empty class in the LVPhasorEMS namespace; it holds no code or data.
 */
namespace RaltaLia.LVDacEms.LVPhasorEMS
{
    class NAMESPACE
    {
    }
}
