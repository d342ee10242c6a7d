/*
 * Lists the two failure causes: no internet connection, or anything unidentified.
 */
namespace Welnedor.Advisor
{
    public enum ElevationFailureReason
    {
        NotConnectedToInternet,
        Unknown
    };
}
