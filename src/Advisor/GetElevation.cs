/*
 * Fetches a point's elevation in meters from a USGS web service on a thread-pool thread and
 * reports the outcome through one of two events. GetElevationAsync queues the worker with the
 * coordinates packed into a two-element array. The worker builds the query string, loads the XML
 * reply, parses its text as a number, and raises either the completed or the failed event. Both
 * events are marshalled to the WPF application dispatcher at background priority, so handlers run
 * on the UI thread, and Application.Current must exist. Each call ends in exactly one of the two
 * notifications, which is delivered only if a handler is attached.
 */
using System;
using System.Globalization;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using System.Xml;

namespace Welnedor.Advisor
{
    public class GetElevationCompletedEventArgs : EventArgs
    {
        public double Elevation { get; private set; }
        public GetElevationCompletedEventArgs(double elevation)
        {
            Elevation = elevation;
        }
    }

    public class GetElevationFailedEventArgs : EventArgs
    {
        public ElevationFailureReason FailureReason { get; private set; }
        public GetElevationFailedEventArgs(ElevationFailureReason failureReason)
        {
            FailureReason = failureReason;
        }
    }

    public class GetElevation
    {
        public void GetElevationAsync(double longitude, double latitude)
        {
            // The worker reads index 0 as X (longitude) and index 1 as Y (latitude), so the order
            // here matters. The method returns at once, and the result arrives only through the
            // events.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(GetElevationWorker), new double[] { longitude, latitude });

        }

        public event EventHandler<GetElevationCompletedEventArgs> GetElevationCompleted;

        public event EventHandler<GetElevationFailedEventArgs> GetElevationFailed;

        protected virtual void OnGetElevationCompleted(GetElevationCompletedEventArgs e)
        {
            // The delegate is copied to a local before the null check, so a handler removed on
            // another thread between the check and the invoke does not cause a null call.
            EventHandler<GetElevationCompletedEventArgs> handler = GetElevationCompleted;

            if (handler != null)
            {
                // BeginInvoke queues the call and returns immediately, so the worker thread never
                // waits for the handlers to finish.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new Action<object, GetElevationCompletedEventArgs>(handler.Invoke), this, new object[] { e });
            }
        }

        protected virtual void OnGetElevationFailed(GetElevationFailedEventArgs e)
        {
            EventHandler<GetElevationFailedEventArgs> handler = GetElevationFailed;

            if (handler != null)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new Action<object, GetElevationFailedEventArgs>(handler.Invoke), this, new object[] { e });
            }
        }

        private void GetElevationWorker(object argument)
        {
            double elevation = 0;
            try
            {
                double[] coordinates = (double[])argument;

                // The numbers are formatted with the invariant culture, so the query carries
                // periods whatever the machine's decimal separator.
                string sXmlArgs = "X_Value=" + coordinates[0].ToString(CultureInfo.InvariantCulture) + "&Y_Value=" + coordinates[1].ToString(CultureInfo.InvariantCulture) +
                "&Elevation_Units=meters&Source_Layer=&Elevation_Only=true";

                XmlDocument xDoc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                // With DTDs prohibited, a reply that carries a document type declaration throws
                // and ends up in the generic catch as Unknown.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                using (XmlReader reader = XmlReader.Create("http://gisdata.usgs.net/xmlwebservices2/elevation_service.asmx/getElevation?" + sXmlArgs, settings))
                {
                    xDoc.Load(reader);
                }
                // The whole document text is parsed as the elevation value, so the reply must
                // contain only the number. Parsing uses the invariant culture, as the service writes it.
                elevation = double.Parse(xDoc.InnerText, CultureInfo.InvariantCulture);
            }
            catch (System.Net.WebException)
            {
                // Any WebException is reported as NotConnectedToInternet, whether it comes from a
                // failed lookup or an HTTP error status.
                OnGetElevationFailed(new GetElevationFailedEventArgs(ElevationFailureReason.NotConnectedToInternet));
                return;
            }
            catch (Exception)
            {
                // Every other failure is reported as Unknown, including reply text that is not a
                // number.
                OnGetElevationFailed(new GetElevationFailedEventArgs(ElevationFailureReason.Unknown));
                return;
            }
            
            // Reached only after a successful parse, because both catch blocks return first.
            OnGetElevationCompleted(new GetElevationCompletedEventArgs(elevation));
        }
    }
}
