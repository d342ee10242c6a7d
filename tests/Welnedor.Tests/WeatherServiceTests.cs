/*
 * Starts a local WeatherServer and calls it through the TeltetoWebservice client, once
 * synchronously and once through the event-based async call. Each reply is checked against the
 * server's own computation for the same point and time. The server is stopped in a finally block
 * whatever the outcome.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using WeatherService;
using Welnedor.com.velrelix.weather;
using Xunit;

namespace Welnedor.Tests
{
    public class WeatherServiceTests
    {
        [Fact]
        public void ClientReceivesWhatTheStandInComputes()
        {
            // Port 0 lets the OS choose a free port. The listener is stopped at once so the server
            // can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();

            WeatherServer server = new WeatherServer(url);
            server.Start();
            try
            {
                using (TeltetoWebservice client = new TeltetoWebservice())
                {
                    client.Url = url;

                    // Called as WeatherRetriever does: zip, longitude, latitude.
                    string[] weather = client.Moisture_Sensor("66502", "-96.6", "39.2");
                    // The client sends longitude before latitude, while the expected values are
                    // computed with 39.2 first and -96.6 second.
                    Assert.Equal(WeatherServer.MoistureSensor(39.2, -96.6, DateTime.UtcNow), weather);

                    // Called as TeltetoET does: zip, latitude, longitude.
                    XmlNode result = null;
                    Exception error = null;
                    // The handler signals once error or result is set. The 30-second wait keeps a
                    // lost reply from hanging the test.
                    ManualResetEvent done = new ManualResetEvent(false);
                    client.EcxtraCompleted += (sender, e) =>
                    {
                        error = e.Error;
                        if (error == null)
                            result = e.Result;
                        done.Set();
                    };
                    client.EcxtraAsync("66502", "39.2", "-96.6");
                    Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
                    Assert.Null(error);

                    // Read as TeltetoET does: data elements 1-16 of the inner XML, each value between
                    // the first two double quotes of the element's markup.
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(result.InnerXml);
                    XmlNodeList data = doc.GetElementsByTagName("data");
                    double[] expected = WeatherServer.EcxtraValues(39.2, -96.6, DateTime.UtcNow);
                    // There is one more data element than values, because data[0] is not compared
                    // and element i+1 holds value i.
                    Assert.Equal(expected.Length + 1, data.Count);
                    for (int i = 0; i < expected.Length; i++)
                    {
                        string markup = data[i + 1].OuterXml;
                        int first = markup.IndexOf('"');
                        // For markup like <data v="12.5"/>, first is the index of the opening
                        // quote and the substring ends before the next quote, giving 12.5.
                        string value = markup.Substring(first + 1, markup.IndexOf('"', first + 1) - first - 1);
                        Assert.Equal(expected[i], double.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
