/*
 * Distinguishes incoming, outgoing and missed calls with fixed numeric values.
 */
namespace zalnomex.CallIt.Frontend.Modules
{
    public enum CallType
    {
        Incomming = 0,
        Outgoing = 1,
        Missed = 2
    }
}
