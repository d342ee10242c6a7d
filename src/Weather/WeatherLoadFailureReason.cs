using System.Windows;
using System.Xml.Serialization;

using ExtendGlass;
using Welnedor.Messaging;
using Welnedor.com.velrelix.weather;

namespace Welnedor.Weather
{
    /// <summary>
    /// NotConnectedToInternet is the default value, since it is the first member.
    /// </summary>
    public enum WeatherLoadFailureReason { NotConnectedToInternet, InvalidSearchText };
}
