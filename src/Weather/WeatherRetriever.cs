using System;
using System.Net;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml;
using Welnedor.com.velrelix.weather;
using Welnedor.Messaging;


namespace Welnedor.Weather
{
    /// <summary>
    /// Runs lookups on thread-pool threads and raises its three events back on the WPF dispatcher,
    /// so handlers may touch UI elements directly.
    /// </summary>
    public class WeatherRetriever
    {
        public event EventHandler<WeatherCompletedAsyncEventArgs> WeatherLoadedAsync;
        public event EventHandler<MultipleLocationsFoundEventArgs> MultipleLocationsFound;
        public event EventHandler<WeatherLoadFailedEventArgs> WeatherLoadFailed;

        /// <summary>
        /// Retreives the weather asynchronously for the given search text.
        /// </summary>
        /// <param name="searchText">String used to find the city. Can be location ID, postal code, or general search.</param>
        public void GetWeatherAsync(string searchText)
        {
            // Begin the asynchronous process to retrieve the weather.
            ThreadPool.QueueUserWorkItem(BeginGetWeather, searchText);
        }

        /// <summary>
        /// Directly retreives the weather without first checking to see if the location has more than one station.
        /// This method is used to retreive the weather after the user has selected which station they wish to view.
        /// </summary>
        /// <param name="searchText">The location ID of the station.</param>
        public void GetDirectWeatherAsync(string searchText)
        {
            ThreadPool.QueueUserWorkItem(GetWeatherByLocationID, searchText);   
        }

        protected virtual void OnWeatherLoadedAsync(WeatherCompletedAsyncEventArgs e)
        {
            // Copying the delegate first keeps a handler that unsubscribes between the null check
            // and the invoke from causing a null reference.
            EventHandler<WeatherCompletedAsyncEventArgs> eventHandler = WeatherLoadedAsync;
            if (eventHandler != null)
            {
                // Queued at Background priority, so handlers run after pending input and
                // rendering; this requires Application.Current to exist when the lookup finishes.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, eventHandler, this, e);
            }
        }

        protected virtual void OnWeatherLoadFailed(WeatherLoadFailedEventArgs e)
        {
            EventHandler<WeatherLoadFailedEventArgs> eventHandler = WeatherLoadFailed;
            if (eventHandler != null)
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, eventHandler, this, e);
        }

        protected virtual void OnMultipleLocationsFound(MultipleLocationsFoundEventArgs e)
        {
            EventHandler<MultipleLocationsFoundEventArgs> eventHandler = MultipleLocationsFound;
            if (eventHandler != null)
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, eventHandler, this, e);
                
        }

        /// <summary>
        /// Should only be called via the ThreadPool in action of getting the weather asynchronously. Determines if the 
        /// user entered a location ID or if the search text is for a possible station.
        /// </summary>
        /// <param name="searchText">Text user searched for.</param>
        private void BeginGetWeather(object searchText)
        {
            uint value;
            // Any text that parses as an unsigned integer is treated as a station ID and skips the
            // search, so a purely numeric postal code goes straight to the ID lookup.
            if (uint.TryParse(searchText.ToString(), out value))
            {
                // This case is where the user has entered a direct location ID so we'll just go ahead and 
                // retrieve it without bothering to check for multiple stations.
                GetWeatherByLocationID(searchText.ToString());
                return;
            }

            // A null result means GetPossibleLocations has already raised WeatherLoadFailed, so
            // nothing more is raised here.
            Dictionary<string, string> locations = GetPossibleLocations(searchText.ToString());

            // locations will be null if GetPossibleLocations failed, so do nothing.
            if (locations == null) return;

            switch (locations.Count)
            {
                case 0:
                     // If the location is zero, then the enterd in an invalid search text.
                    OnWeatherLoadFailed(new WeatherLoadFailedEventArgs(WeatherLoadFailureReason.InvalidSearchText));
                    break;
                case 1:
                    // If the location is one, then it found the station and we can retrieve the weather.
                    GetWeatherByLocationID(locations.Values.First());
                    break;
                default:
                    // The location is greater than one, so there were multiple stations. Let the user know in the event arguments.
                    OnMultipleLocationsFound(new MultipleLocationsFoundEventArgs(locations));
                    break;
            }
        }

        /// <summary>
        /// Method which retreives the weather directly from the location ID supplied.
        /// </summary>
        /// <param name="locationID">Location id of city to retrieve the weather from.</param>
        private void GetWeatherByLocationID(object locationID)
        {
           
            // Fields stay at their defaults if the ID is empty, and the loaded event still fires
            // with this empty object.
            WeatherObject resultWeather = new WeatherObject();
            try
            {
                List<string[]> zipCodeList = new List<string[]>();
                string[] Et = new string[12];
                
                TeltetoET telteto = new TeltetoET();

               
                // This stores the searching result.
                if (!string.IsNullOrEmpty(locationID.ToString())) 
                {
                    // Throws if the CSV has no matching row, because zipCodeList[0] is read below;
                    // the general catch then reports InvalidSearchText.
                    zipCodeList = telteto.parseCSV(locationID.ToString());

                    // Get the values we want.
                    using (TeltetoWebservice svs = new TeltetoWebservice())
                    {

                        // Columns 4 and 3 of the CSV row are passed in that order; the result is
                        // read below as ET in inches at 0, then temperature, humidity and wind
                        // speed.
                        Et = svs.Moisture_Sensor(locationID.ToString(), zipCodeList[0][4], zipCodeList[0][3]);

                    }


                    // Casting to int truncates toward zero, so 71.9 becomes 71 and -3.7 becomes
                    // -3.
                    resultWeather.AverageTemperature = (int)double.Parse(Et[1], CultureInfo.InvariantCulture);
                    resultWeather.AverageHumidity = (int)double.Parse(Et[2], CultureInfo.InvariantCulture);
                    resultWeather.AverageWindSpeed = (int)double.Parse(Et[3], CultureInfo.InvariantCulture);
                    resultWeather.ET = convertInchesToMillimeters(Et[0]);
             }

            }
            catch (WebException)
            {
                // If webexception occurs we don't have an internet connection.
                OnWeatherLoadFailed(new WeatherLoadFailedEventArgs(WeatherLoadFailureReason.NotConnectedToInternet));
                // Returning here keeps a failed lookup from also raising the loaded event.
                return;
            }
            catch (Exception)
            {
                // Something odd must've happened, but we do need to let the user know. 
                OnWeatherLoadFailed(new WeatherLoadFailedEventArgs(WeatherLoadFailureReason.InvalidSearchText));
                return;
            }
            OnWeatherLoadedAsync(new WeatherCompletedAsyncEventArgs(resultWeather, locationID.ToString()));
        }

        /// <summary>
        /// If the search returns multiple basic stations, a index must be chosen. This method retrieves the returned locations.
        /// </summary>
        /// <param name="location">The string entered to serach for.</param>
        /// <returns>Returns a dictionary object containing the station name and the station id for that station.</returns>
        private Dictionary<string, string> GetPossibleLocations(string location)
        {
            // Keys are station names, compared without regard to case; a repeated name makes Add
            // throw, and the whole search then reports InvalidSearchText.
            Dictionary<string, string> possibleLocations = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
            try
            {
                // The search text is URL encoded, so spaces, '&', '#' and '=' stay part of it.
                string searchURL = "http://xoap.weather.com/search/search?where=" + Uri.EscapeDataString(location);

                XmlDocument xmlResponse = new XmlDocument();
                using (XmlReader reader = XmlReader.Create(searchURL, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                {
                    xmlResponse.Load(reader);
                }

                XmlNodeList locations = xmlResponse.SelectNodes("/search/loc");
                for (int i = 0; i < locations.Count; i++)
                {
                    // The station ID is taken from the first attribute of each loc element,
                    // whatever that attribute is named.
                    possibleLocations.Add(locations[i].InnerText, locations[i].Attributes[0].Value);
                }
            }
            catch (WebException)
            {
                // If webexception occurs we don't have an internet connection.
                OnWeatherLoadFailed(new WeatherLoadFailedEventArgs(WeatherLoadFailureReason.NotConnectedToInternet));
                return null; 
            }
            catch (Exception)
            {
                // Something odd must've happened, but we do need to let the user know. 
                OnWeatherLoadFailed(new WeatherLoadFailedEventArgs(WeatherLoadFailureReason.InvalidSearchText));
                return null;
            }
            return possibleLocations;
        }

        /// <summary>
        /// The Valnetra Smart cotrollers deal in mm and not inches. Using the conversion factor 1 inch = 25.4 millimeters.
        /// </summary>
        /// <param name="valueInInches">String of value to convert in inches</param>
        /// <returns>Returns the converted value in millimeters.</returns>
        private double convertInchesToMillimeters(string valueInInches)
        {
            double returnValue = 0d;
            double temp = 0d;
            // Text that does not parse yields 0 mm instead of an error; for example, 0.25 inches
            // becomes 6.35 mm.
            if (double.TryParse(valueInInches, NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
            {
                returnValue = temp * 25.4;
            }
            return returnValue;
        }
    }
}
