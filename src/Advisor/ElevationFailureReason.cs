using System.Windows;

using ExtendGlass;
using Welnedor.Messaging;
using Welnedor.Valnetra_Telteto;

namespace Welnedor.Advisor
{
    /// <summary>
    /// Unknown covers any failure other than lacking an internet connection.
    /// </summary>
    public enum ElevationFailureReason
    {
        NotConnectedToInternet,
        Unknown
    };
}
