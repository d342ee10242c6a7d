/*
 * Two causes of a failed weather load: no internet, or unusable search text.
 */
namespace Welnedor.Weather
{
    public enum WeatherLoadFailureReason { NotConnectedToInternet, InvalidSearchText };
}
