// Stand-in for the vendor's weather web service (the SOAP 1.1 service TeltetoWebservice calls), which
// cannot be had. It answers two operations from a climate model of the site's latitude, longitude and date:
//   Moisture_Sensor(zip, longitude, latitude) -> today's ET in inches, temperature in °F, humidity in %,
//     wind in mph;
//   Ecxtra(zip, latitude, longitude) -> <weather><site> holding 17 <data value="..."/> elements
//     (the client's XmlNode is <weather>, so TeltetoET's InnerXml is the single <site>):
//     0 the zip, then Intercept and Slope of the yearly ET (inches) regressed on temperature (°F),
//     three ET harmonics (amplitude, angle), three temperature harmonics (amplitude, angle), the mean
//     temperature and the largest daily ET of the year in minutes of watering at 1 in/h (inches x 60),
//     the unit RunTime.CalculateRunTime_Interval reads: MaxET x Kc / precipitation rate = minutes.
//     A harmonic k reads y(day) = mean + Amp * cos(k * 2 pi day / daysInYear - Ang), angle in radians.
// The model: FAO-56 extraterrestrial radiation (eq. 21) and Hargreaves ET0 (eq. 52); mean temperature
// 27 - 40 sin²(lat) °C swinging 0.35 °C per degree of latitude over the year (coldest about day 15 in
// the north); a daily range of 8 + 0.1 |lat| °C; humidity from the dew point taken as the daily minimum
// (FAO-56 eq. 48); wind around FAO-56's 2 m/s, stronger in spring. The day is the site's solar day
// (UTC shifted by longitude / 15 hours). Anything else gets a SOAP fault.
// It stands in as well for the USGS elevation service that GetElevation calls: a GET of
// .../getElevation?X_Value=longitude&Y_Value=latitude answers <double>meters</double>, the elevation
// of the nearest point of elevations.csv (latitude, longitude, meters, city: the cities of
// src/Resources/zipcode.csv), in whole meters, which GetElevation parses alike in any culture.
// Without both numbers it answers HTTP 500, as an .asmx GET does for a missing parameter.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace WeatherService
{
    public class WeatherServer
    {
        public const string Namespace = "http://weather.network.example/";
        const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        readonly HttpListener listener = new HttpListener();
        Thread thread;

        public WeatherServer(params string[] prefixes)
        {
            foreach (string prefix in prefixes)
                listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        /// <summary>
        /// Today's ET (inches), mean temperature (°F), humidity (%) and wind (mph) at the site.
        /// </summary>
        public static string[] MoistureSensor(double latitude, double longitude, DateTime utc)
        {
            DateTime day = SiteDay(longitude, utc);
            int n = DaysInYear(day);
            double t = MeanTemperature(latitude, day.DayOfYear, n);
            double range = 8 + 0.1 * Math.Abs(latitude);
            double wind = 2 + 0.02 * latitude * Math.Sin(2 * Math.PI * (day.DayOfYear - 15) / n);
            return new[]
            {
                Format(Math.Round(Et0(latitude, day.DayOfYear, n) / 25.4, 3)),
                Format(Math.Round(t * 9 / 5 + 32, 1)),
                Format(Math.Round(100 * Svp(t - range / 2) / ((Svp(t + range / 2) + Svp(t - range / 2)) / 2))),
                Format(Math.Round(wind * 2.23694, 1))
            };
        }

        /// <summary>
        /// The 16 values of Ecxtra, in the order TeltetoET reads them, from the site's current year.
        /// </summary>
        public static double[] EcxtraValues(double latitude, double longitude, DateTime utc)
        {
            int n = DaysInYear(SiteDay(longitude, utc));
            double[] et = new double[n + 1];
            double[] temp = new double[n + 1];
            double etMean = 0, tMean = 0, maxEt = 0;
            for (int d = 1; d <= n; d++)
            {
                et[d] = Et0(latitude, d, n) / 25.4;
                temp[d] = MeanTemperature(latitude, d, n) * 9 / 5 + 32;
                etMean += et[d] / n;
                tMean += temp[d] / n;
                maxEt = Math.Max(maxEt, et[d]);
            }
            double cov = 0, var = 0;
            for (int d = 1; d <= n; d++)
            {
                cov += (et[d] - etMean) * (temp[d] - tMean);
                var += (temp[d] - tMean) * (temp[d] - tMean);
            }
            // Where the temperature does not change over the year, ET is its mean.
            double slope = var > 1e-12 ? cov / var : 0;
            double[] values = new double[16];
            values[0] = etMean - slope * tMean;
            values[1] = slope;
            Harmonics(et, values, 2);
            Harmonics(temp, values, 8);
            values[14] = tMean;
            values[15] = maxEt * 60;
            return values;
        }

        /// <summary>
        /// The elevation in meters of the point of elevations.csv nearest to the site.
        /// </summary>
        public static double Elevation(double latitude, double longitude)
        {
            double nearest = double.MaxValue, elevation = 0;
            using (StreamReader reader = new StreamReader(typeof(WeatherServer).Assembly.GetManifestResourceStream("WeatherService.elevations.csv")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] row = line.Split(',');
                    double dLat = double.Parse(row[0], CultureInfo.InvariantCulture) - latitude;
                    double dLon = double.Parse(row[1], CultureInfo.InvariantCulture) - longitude;
                    if (dLat * dLat + dLon * dLon < nearest)
                    {
                        nearest = dLat * dLat + dLon * dLon;
                        elevation = double.Parse(row[2], CultureInfo.InvariantCulture);
                    }
                }
            }
            return elevation;
        }

        // Amplitude and angle of harmonics 1-3 of a yearly series (index 1..n), written from values[at].
        static void Harmonics(double[] y, double[] values, int at)
        {
            int n = y.Length - 1;
            for (int k = 1; k <= 3; k++)
            {
                double a = 0, b = 0;
                for (int d = 1; d <= n; d++)
                {
                    a += 2.0 / n * y[d] * Math.Cos(k * 2 * Math.PI * d / n);
                    b += 2.0 / n * y[d] * Math.Sin(k * 2 * Math.PI * d / n);
                }
                values[at + 2 * (k - 1)] = Math.Sqrt(a * a + b * b);
                values[at + 2 * (k - 1) + 1] = Math.Atan2(b, a);
            }
        }

        static DateTime SiteDay(double longitude, DateTime utc)
        {
            return utc.AddHours(longitude / 15).Date;
        }

        static int DaysInYear(DateTime day)
        {
            return DateTime.IsLeapYear(day.Year) ? 366 : 365;
        }

        // Mean daily temperature, °C.
        static double MeanTemperature(double latitude, int day, int n)
        {
            double s = Math.Sin(latitude * Math.PI / 180);
            return 27 - 40 * s * s - 0.35 * latitude * Math.Cos(2 * Math.PI * (day - 15) / n);
        }

        // Saturation vapour pressure, kPa (FAO-56 eq. 11).
        static double Svp(double t)
        {
            return 0.6108 * Math.Exp(17.27 * t / (t + 237.3));
        }

        // Hargreaves reference ET, mm/day (FAO-56 eq. 52), with Ra from eq. 21.
        static double Et0(double latitude, int day, int n)
        {
            double phi = latitude * Math.PI / 180;
            double x = 2 * Math.PI * day / n;
            double dr = 1 + 0.033 * Math.Cos(x);
            double delta = 0.409 * Math.Sin(x - 1.39);
            double ws = Math.Acos(Math.Max(-1, Math.Min(1, -Math.Tan(phi) * Math.Tan(delta))));
            double ra = 24 * 60 / Math.PI * 0.0820 * dr * (ws * Math.Sin(phi) * Math.Sin(delta) + Math.Cos(phi) * Math.Cos(delta) * Math.Sin(ws));
            double t = MeanTemperature(latitude, day, n);
            double range = 8 + 0.1 * Math.Abs(latitude);
            return Math.Max(0, 0.0023 * (t + 17.8) * Math.Sqrt(range) * 0.408 * ra);
        }

        static string Format(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // Stopped.
                }
                Serve(context);
            }
        }

        void Serve(HttpListenerContext context)
        {
            if (context.Request.Url.AbsolutePath.EndsWith("/getElevation", StringComparison.OrdinalIgnoreCase))
            {
                ServeElevation(context);
                return;
            }
            byte[] body;
            try
            {
                XmlDocument request = new XmlDocument();
                request.XmlResolver = null;
                request.Load(context.Request.InputStream);
                XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
                ns.AddNamespace("soap", SoapNamespace);
                XmlElement call = request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns) as XmlElement;
                if (call == null || call.NamespaceURI != Namespace || (call.LocalName != "Moisture_Sensor" && call.LocalName != "Ecxtra"))
                    throw new ArgumentException("No operation of this service in the request.");
                XmlElement zip = call["zip", Namespace];
                double latitude = Number(call, "latitude", 90);
                double longitude = Number(call, "longitude", 180);
                if (call.LocalName == "Moisture_Sensor")
                    body = Envelope("Moisture_Sensor", w =>
                    {
                        foreach (string value in MoistureSensor(latitude, longitude, DateTime.UtcNow))
                            w.WriteElementString("string", Namespace, value);
                    });
                else
                    body = Envelope("Ecxtra", w =>
                    {
                        double[] values = EcxtraValues(latitude, longitude, DateTime.UtcNow);
                        w.WriteStartElement("weather", "");
                        w.WriteStartElement("site");
                        Data(w, zip == null ? "" : zip.InnerText);
                        foreach (double value in values)
                            Data(w, Format(value));
                        w.WriteEndElement();
                        w.WriteEndElement();
                    });
                context.Response.StatusCode = 200;
            }
            catch (Exception e)
            {
                body = Envelope(null, w =>
                {
                    w.WriteStartElement("soap", "Fault", SoapNamespace);
                    w.WriteElementString("faultcode", "", "soap:Client");
                    w.WriteElementString("faultstring", "", e.Message);
                    w.WriteElementString("detail", "", ""); // SOAP 1.1: present for faults in the body
                    w.WriteEndElement();
                });
                context.Response.StatusCode = 500;
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        void ServeElevation(HttpListenerContext context)
        {
            double longitude, latitude;
            string text;
            if (double.TryParse(context.Request.QueryString["X_Value"], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude) && Math.Abs(longitude) <= 180 &&
                double.TryParse(context.Request.QueryString["Y_Value"], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude) && Math.Abs(latitude) <= 90)
            {
                text = "<?xml version=\"1.0\" encoding=\"utf-8\"?><double>" + Format(Elevation(latitude, longitude)) + "</double>";
                context.Response.StatusCode = 200;
                context.Response.ContentType = "text/xml; charset=utf-8";
            }
            else
            {
                text = "X_Value and Y_Value must be a longitude and a latitude in degrees.";
                context.Response.StatusCode = 500;
                context.Response.ContentType = "text/plain; charset=utf-8";
            }
            byte[] body = Encoding.UTF8.GetBytes(text);
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static double Number(XmlElement call, string name, double limit)
        {
            XmlElement node = call[name, Namespace];
            double value;
            if (node == null || !double.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || Math.Abs(value) > limit)
                throw new ArgumentException("Bad " + name + ".");
            return value;
        }

        static void Data(XmlWriter w, string value)
        {
            w.WriteStartElement("data", "");
            w.WriteAttributeString("value", value);
            w.WriteEndElement();
        }

        // A SOAP envelope whose body holds <operationResponse><operationResult>...</>, or, without an
        // operation, what content writes.
        static byte[] Envelope(string operation, Action<XmlWriter> content)
        {
            MemoryStream stream = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("soap", "Envelope", SoapNamespace);
                w.WriteStartElement("soap", "Body", SoapNamespace);
                if (operation != null)
                {
                    w.WriteStartElement(operation + "Response", Namespace);
                    w.WriteStartElement(operation + "Result", Namespace);
                }
                content(w);
                w.WriteEndDocument();
            }
            return stream.ToArray();
        }
    }
}
