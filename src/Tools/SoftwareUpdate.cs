/*
 * Checks a web page for a newer firmware version. The constructor stores the current version in a
 * static field. UpdateAvailable starts an asynchronous HTTP request and returns without waiting.
 * The callback reads the page, extracts the number after a marker, compares its major and minor
 * parts with the stored version, and posts a dialog to the UI thread. Failures in the callback
 * show an error message instead of propagating.
 */
using System;
using System.Net;
using System.IO;
using System.Windows.Threading;
using System.Windows;
using Welnedor.Messaging;
using Welnedor.Dialogs;

namespace Welnedor.Tools
{
    class SoftwareUpdate
    {
        /// <summary>
        /// This value is passed to the request state's constructor.
        /// </summary>
        private const int BUFFER_SIZE = 1448;
        /// <summary>
        /// The field is static, so every callback compares against the version given to the most
        /// recently constructed instance.
        /// </summary>
        static string firmwareVersion;

        public readonly string Welnedor_Server = "http://www.vendor.example/Firmware/UpdateFW.html";

        public SoftwareUpdate(string currentVersion)
        {
            // A null or empty version becomes "0.0", so a published "1.0" or "0.1" counts as
            // newer, while "0.0" does not.
            if (String.IsNullOrEmpty(currentVersion))
                firmwareVersion = "0.0";
            else
                firmwareVersion = currentVersion;
        }

        public bool UpdateAvailable()
        {
            // The as-cast yields null for a non-HTTP request, and then no request is started.
            WebRequest request = WebRequest.Create(Welnedor_Server) as HttpWebRequest;

            WebRequestState state = null;

            Uri fileURI = new Uri(Welnedor_Server);
            state = new HttpWebRequestState(BUFFER_SIZE);

            state.request = request;
            if (request != null)
            {
                state.fileURI = fileURI;

                // Record start time
                state.transferStart = System.DateTime.Now;

                // RespCallback runs later on a thread-pool thread and receives state as
                // AsyncState.
                request.BeginGetResponse(new AsyncCallback(RespCallback), state);
            }

            // The result here is false whatever the page says; the outcome reaches the user only
            // through the dialog posted by the callback.
            return (false);
        }

        /// <summary>
        /// Compares only major and minor numbers, so "1.10" is newer than "1.9". Further parts are
        /// ignored, and a missing part counts as 0.
        /// </summary>
        private static bool compareVersions(string webVersion, string guiVersion)
        {
            string[] webVersionArray = { "", "" };
            string[] guiVersionArray = { "", "" };

            int[] intW = { 0, 0 };
            int[] intG = { 0, 0 };


            webVersionArray = webVersion.Split('.');
            guiVersionArray = guiVersion.Split('.');

            for (int i = 0; i < intW.Length; i++)
            {
                // int.Parse throws on a part such as "x" or an empty version string, and in the
                // callback that lands in the error catch. Example: "2.3" against "2.10" gives
                // {2,3} and {2,10}; the majors are equal and 3 is not above 10, so the result is
                // false.
                intW[i] = i < webVersionArray.Length ? int.Parse(webVersionArray[i]) : 0;
                intG[i] = i < guiVersionArray.Length ? int.Parse(guiVersionArray[i]) : 0;

            }

            // The major part decides outright, and the minor part counts only when the majors are
            // equal: "3.0" against "2.9" is true, and "1.9" against "2.0" is false.
            if (intW[0] > intG[0])
            {
                return true;
            }
            else if (intW[1] > intG[1] && intW[0] == intG[0])
            {
                return true;
            }
            return false;
        }

        private static void RespCallback(IAsyncResult asyncResult)
        {
            try
            {
                // State of request is asynchronous.
                WebRequestState myRequestState = (WebRequestState)asyncResult.AsyncState;
                WebRequest myWebRequest = myRequestState.request;

                // Responses with any other scheme are skipped without a dialog or an error.
                if (myRequestState.fileURI.Scheme == Uri.UriSchemeHttp)
                {
                    // Get the current metadat from the webpage.
                    HttpWebResponse myHttpWebResponse = (HttpWebResponse)myWebRequest.EndGetResponse(asyncResult);

                    using (StreamReader httpResponseStreamReader = new StreamReader(myHttpWebResponse.GetResponseStream()))
                    {
                        bool update = false;
                        // Read the metadata into a variable.
                        string webMetaData = httpResponseStreamReader.ReadToEnd();


                        // Get the version from the file.
                        string version = "";
                        int versionIndex = 0;

                        versionIndex = webMetaData.IndexOf("updtver=");
                        if (versionIndex < 0)
                            throw new FormatException("The page holds no firmware version.");
                        // Takes the digits and dots after "updtver=", for example "12.34".
                        versionIndex += 8;
                        // Collection stops at the first character that is neither a digit nor a
                        // dot, or at the end of the text. A marker followed by nothing gives an
                        // empty version, which makes compareVersions throw.
                        while (versionIndex < webMetaData.Length && (char.IsDigit(webMetaData[versionIndex]) || webMetaData[versionIndex] == '.'))
                            version += webMetaData[versionIndex++];

                        update = compareVersions(version, firmwareVersion);

                        // The dialog is WPF UI, so it is queued to the application dispatcher
                        // instead of being shown from this thread.
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                            {
                                displayUpdateDialog(version, update);
                            }));
                    }
                    myRequestState.response = myHttpWebResponse;

                    // Get the whole file length.
                    myRequestState.totalBytes = myRequestState.response.ContentLength;
                    myHttpWebResponse.Close();
                }
            }
            catch (Exception e)
            {
                // A missing marker, an unparsable version or a failed request all end here, and no
                // update dialog is posted.
                ValnetraMessage.ShowError(string.Format("Failed getting current online version for firmware update.{0}{0}{1}", Environment.NewLine, e.Message));
            }
        }

        public static void displayUpdateDialog(string version, bool update)
        {
            // The modal dialog is owned by the main window and receives the fetched version and
            // the comparison result.
            new UpdateSoftware(version, update, false) { Owner = Globals.MainWindow }.ShowDialog();
        }
        delegate void DummyDelegate();
    }
}
