/*
 * Offers a firmware update for the Smart Pod and carries it out in two clicks of the same button.
 * The first click asks where to save the file. It then downloads the updater executable and, one
 * after another through the shared completion handler, two library files into a Firmware folder
 * beside the chosen path. When the last download ends, m_runInstaller is set, so the next click
 * saves the current site, runs the updater and waits for it to exit. A static callback pair reads
 * an HTTP response in fixed-size chunks through a Tools.WebRequestState and reports progress and
 * completion through its delegates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Windows.Interop;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32; 

using System.Net;
using Welnedor.DataStructures;
using Welnedor.Messaging; 

namespace Welnedor.Dialogs
{
    /// <summary>
    /// Interaction logic for UpdateSoftware.xaml
    /// </summary>
    public partial class UpdateSoftware : Window
    {
        #region Fields

        /// <summary>
        /// True when the caller reports a newer firmware version. It selects the new-version text
        /// on load and shows the Update button.
        /// </summary>
        private bool m_update = false;
        /// <summary>
        /// Set for a user-requested update with no version given. It shows the Update button with a
        /// shorter prompt.
        /// </summary>
        private bool m_manualUpdate = false;
        private string m_version = "";
        /// <summary>
        /// Switches btnUpdate_Click between downloading (false) and running the downloaded updater
        /// (true). It is set to true only after all three downloads have finished.
        /// </summary>
        private bool m_runInstaller = false;
        /// <summary>
        /// Folder the files are written into, built from the chosen save path plus a Firmware
        /// subfolder. appName keeps its leading backslash, so the two concatenate into the
        /// executable's full path.
        /// </summary>
        private string installerLocation = "";
        private string appName = "";

        #endregion

        #region Constructors

        public UpdateSoftware()
        {
            InitializeComponent();
            progressBar1.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The updater executable is fetched first. The two library files below follow it into the
        /// same folder under fixed names.
        /// </summary>
        public readonly string fileLocation = "https://www.vendor.example/Firmware/FirmwareUpdaterGUI.exe";
        public readonly string addFile1Location = "https://www.vendor.example/Firmware/UsbComm.dll";
        public readonly string addFile2Location = "https://www.vendor.example/Firmware/Utility.dll";


        /// <summary>
        /// With neither flag set, only an OK button shows, and the Loaded handler then closes the
        /// window as soon as it appears.
        /// </summary>
        public UpdateSoftware(string version, bool needUpdate, bool manualUpdate)
        {
            InitializeComponent();
            progressBar1.Visibility = Visibility.Hidden;
            m_version = version;
            m_update = needUpdate;
            m_manualUpdate  = manualUpdate;
            Loaded += new RoutedEventHandler(UpdateSoftware_Loaded);
            
            System.Windows.Media.Effects.DropShadowEffect shadow = new System.Windows.Media.Effects.DropShadowEffect();
            // Zero depth with a blur centres the shadow behind the text, giving a glow rather than
            // an offset shadow.
            shadow.ShadowDepth = 0;
            shadow.BlurRadius = 10;
            shadow.Color = System.Windows.Media.Brushes.WhiteSmoke.Color;
            tbOutput.Effect = shadow;

            Tools.WindowTools.ApplyDefaultDialogTheme(this);

            if ((m_update) || (m_manualUpdate))
            {
                btnCancel.Visibility = Visibility.Visible;
                btnUpdate.Visibility = Visibility.Visible;
                btnUpdate.Content = "Update";
                btnCancel.Content = "Cancel";
            }
            else
            {
                btnCancel.Visibility = Visibility.Visible;
                btnUpdate.Visibility = Visibility.Hidden;
                btnCancel.Content = "OK";
            }
            
            rectBackground.Fill = (GradientBrush)Application.Current.FindResource("YellowGradient");
        }
        #endregion

        #region Events
        private void UpdateSoftware_Loaded(object sender, RoutedEventArgs e)
        {
            progressBar1.Visibility = Visibility.Hidden;
            // Measured before the message runs are added below, then a fixed 200 units are added.
            this.Height = this.tbOutput.ActualHeight + 200;
            if (m_update)
            {
                tbOutput.Inlines.Add(new Bold(new Run("There is a new firmware version available for your Smart Pod!")));
                tbOutput.Inlines.Add(new Bold(new Run(string.Format("\r\nVersion: v{0}", m_version))));
                tbOutput.Inlines.Add(new Run("\r\n\r\nDo you want to download the new firmware?"));
            }
            else if (m_manualUpdate)
            {
                tbOutput.Inlines.Add(new Bold(new Run("Do you want to update your Smart Pod firmware with the most current version?")));
            }
            else
            {
                // No update and no manual request means there is nothing to offer, so the window
                // closes on load.
                this.Close(); 
            }
        }
        private void hyperLink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens a fixed forum page with the default handler instead of the hyperlink's own
            // Uri. Setting Handled stops the window from also navigating.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://forum.vendor.example"));
            e.Handled = true;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close(); 
        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (m_runInstaller == false)
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.DefaultExt = ".exe";
                dlg.Filter = "Executable (*.exe)|*.exe";
                dlg.FileName = "FirmwareUpdateGUI.exe";
                

                if (dlg.ShowDialog() == true)
                {
                    //Find the location. 
                    int index = dlg.FileName.LastIndexOf("\\");
                    // Example: for D:\Tools\FirmwareUpdateGUI.exe the index points at the last
                    // backslash, giving installerLocation D:\Tools\Firmware and appName
                    // \FirmwareUpdateGUI.exe, so the file lands at
                    // D:\Tools\Firmware\FirmwareUpdateGUI.exe.
                    installerLocation = (dlg.FileName.Substring(0, index) + "\\Firmware");
                    appName = dlg.FileName.Substring(index);

                    // CreateDirectory does nothing when the folder already exists, so repeated
                    // attempts reuse it.
                    System.IO.Directory.CreateDirectory(installerLocation);

                    //Now download it. 
                    try
                    {
                        // Arms the follow-up chain, so the completion handler fetches the two
                        // library files before offering to run the updater.
                        downloadFiles = true;
                        WebClient client = new WebClient();
                        client.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
                        client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
                        // Returns at once. Transfer failures arrive in
                        // webClient_DownloadFileCompleted; the catch below only sees errors raised
                        // while starting the download.
                        client.DownloadFileAsync(new Uri(fileLocation), installerLocation + appName);

                        progressBar1.Visibility = Visibility.Visible;
                        // Both buttons are hidden while downloading so a second click cannot start
                        // a parallel chain. The completion handler shows them again.
                        btnCancel.Visibility = Visibility.Hidden;
                        btnUpdate.Visibility = Visibility.Hidden;
                    }
                    catch (System.Exception ex)
                    {
                        ValnetraMessage.ShowError(string.Format("Failed trying to download the new update.{0}{0}{1}", System.Environment.NewLine, ex.Message));

                    }
                }
            }
            else //Second time through.
            {
                //Save the current site. 
                Globals.CurrentSite.SaveSite();
                //Now run the new setup file that was downloaded.
                Process proc = Process.Start(new ProcessStartInfo { FileName = installerLocation + appName });
                // Blocks the UI thread until the updater exits. SaveSite was called just before,
                // so the site is written out before the updater starts.
                proc.WaitForExit(); 

                // Only exit code 2 counts as success: the site is flagged modified, the window
                // closes and UpdateInProgress is cleared. Any other code leaves the window open.
                if (proc.ExitCode == 2) //We successfully updated.
                {
                    Globals.MainWindow.IsSiteModified = true;
                    Close();

                    Globals.UpdateInProgress = false; 

                }
            }

            // Runs after every click. A run that did not return 2 sends the next click back to
            // choosing a location and downloading again. After a first click, the later completion
            // handler sets the flag back to true.
            m_runInstaller = false;
             
        }
        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage is per file, so the bar restarts from 0 for each of the three
            // downloads.
            progressBar1.Value = e.ProgressPercentage;
        }
        private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A failed or cancelled file stops the chain. additionalFiles goes back to 0 and both
            // buttons return, so clicking Update starts over with the executable.
            if (e.Error != null || e.Cancelled)
            {
                ValnetraMessage.ShowError(string.Format("Failed trying to download the new update.{0}{0}{1}", System.Environment.NewLine, e.Error != null ? e.Error.Message : "The download was cancelled."));
                additionalFiles = 0;
                progressBar1.Visibility = Visibility.Hidden;
                btnCancel.Visibility = Visibility.Visible;
                btnUpdate.Visibility = Visibility.Visible;
                return;
            }
            //initial file downloaded, do the rest
            if (downloadFiles && (additionalFiles < 2))
            {
                // Trace: when the executable finishes with the count at 0, UsbComm.dll is fetched
                // and the count becomes 1. When that finishes, Utility.dll is fetched and the
                // count becomes 2. When that finishes, 2 is not below 2, so the else branch offers
                // to run the updater.
                downloadAdditionalFiles(); 
            }
            else
            {
                // Replaces the formatted inline text with a plain question. Yes now runs the
                // updater because m_runInstaller is set below.
                tbOutput.Text = "The file has finished downloading. Do you want to run it?";
                btnUpdate.Content = "Yes";
                btnCancel.Content = "No";
                btnCancel.Visibility = Visibility.Visible;
                btnUpdate.Visibility = Visibility.Visible;

                m_runInstaller = true;
                // Stays true until the updater exits with code 2.
                Globals.UpdateInProgress = true;
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Shared with the completion handler: downloadFiles enables the follow-up chain, and
        /// additionalFiles counts follow-up files already started, from 0 to 2.
        /// </summary>
        bool downloadFiles = false; 
        int additionalFiles = 0; 
        private void downloadAdditionalFiles()
        {
            // Each case increments the count before starting its download, so the completion
            // handler, which runs later, sees the next value. Each download uses a new WebClient
            // wired to the same two handlers.
            switch (additionalFiles)
            {
                case 0:
                    additionalFiles++;
                    WebClient client = new WebClient();
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
                    client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
                    client.DownloadFileAsync(new Uri(addFile1Location), installerLocation + "\\UsbComm.dll");

                    progressBar1.Visibility = Visibility.Visible; 
                    break;
                case 1:
                    additionalFiles++;
                    WebClient client1 = new WebClient();
                    client1.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
                    client1.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
                    client1.DownloadFileAsync(new Uri(addFile2Location), installerLocation + "\\Utility.dll");

                    progressBar1.Visibility = Visibility.Visible;
                    break;
                default:
                    downloadFiles = false; 
                    break;

            }
        }
        #endregion


        #region Download Helper Methods and Delegates 
        /// <summary>
        /// Largest chunk requested per BeginRead, so WebRequestState.bufferRead must be at least
        /// this long.
        /// </summary>
        const int BUFFER_SIZE = 1448; 

        private void SetResponseInfo(string statusDescr, string contentLength)
        {
            // Re-posts the call onto the window's dispatcher thread when it comes from a
            // background callback; Invoke blocks the caller until the call runs there.
            if (!this.Dispatcher.CheckAccess())
            {
                Tools.ResponseInfoDelegate Setter = new Tools.ResponseInfoDelegate(SetResponseInfo);
                Dispatcher.Invoke(Setter, new object[2] { statusDescr, contentLength });
            }
        }
        private void Done()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                Tools.DoneDelegate done = new Tools.DoneDelegate(Done);
                Dispatcher.Invoke(done, new object[0]);
            }
            else
            {
                // Resets the bar to 0 through a queued dispatcher call.
                progressBar1.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    progressBar1.Value = 0;
                }));
            }
        }
        /// <summary>
        /// Static, so everything it needs must arrive in the WebRequestState passed as the
        /// request's async state, as the cast below requires.
        /// </summary>
        private static void RespCallback(IAsyncResult asyncResult)
        {
            
            try
            {
                Tools.WebRequestState reqState = (Tools.WebRequestState)asyncResult.AsyncState;
                WebRequest req = reqState.request;
                string statusDescr = "";
                string contentLength = "";
                HttpWebResponse httpWebResponse = (HttpWebResponse)req.EndGetResponse(asyncResult);
                reqState.response = httpWebResponse;

                statusDescr = httpWebResponse.StatusDescription;
                // ContentLength becomes the divisor for percentDone in ReadCallback.
                reqState.totalBytes = reqState.response.ContentLength;
                contentLength = reqState.response.ContentLength.ToString();

                // The status callback is skipped when the description is empty.
                if (statusDescr != "")
                {
                    reqState.respInfoCB(statusDescr, contentLength);
                }

                Stream responseStream = reqState.response.GetResponseStream();
                reqState.streamResponse = responseStream;

                // Starts the read loop. ReadCallback issues each next read into the same buffer
                // until the stream reports 0 bytes.
                responseStream.BeginRead(reqState.bufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallback), reqState);

            }
            catch (System.Exception ex)
            {
                // Any failure here, including a response that is not an HttpWebResponse failing
                // the cast, ends the transfer with a message and no done callback.
                ValnetraMessage.ShowError(string.Format("Failed on response callback to download the new update.{0}{0}{1}", System.Environment.NewLine, ex.Message));

            }
        }
        private static void ReadCallback(IAsyncResult asyncResult)
        {
            try
            {
                Tools.WebRequestState reqState = (Tools.WebRequestState)asyncResult.AsyncState;
                Stream responseStream = reqState.streamResponse;

                int bytesRead = responseStream.EndRead(asyncResult);

                if (bytesRead > 0)
                {
                    reqState.bytesRead += bytesRead;
                    // Example: 512 of 2048 bytes gives 25.
                    double percentDone = ((double)reqState.bytesRead / reqState.totalBytes) * 100;
                    TimeSpan ts = DateTime.Now - reqState.transferStart;
                    // Yields kibibytes per second: 2048 bytes after 1000 ms gives 2048 * 1000 /
                    // (1000 * 1024) = 2.
                    double bytesPerSecond = reqState.bytesRead * 1000f / (ts.TotalMilliseconds * 1024d);

                    reqState.progCB(reqState.bytesRead, percentDone, bytesPerSecond);

                    // Chains the next read, and its completion lands back in this method.
                    responseStream.BeginRead(reqState.bufferRead, 0, BUFFER_SIZE, new AsyncCallback(ReadCallback), reqState);
                }
                else
                {
                    // A read of 0 bytes marks the end of the body. The stream and the response are
                    // closed before doneCB is called.
                    responseStream.Close();

                    reqState.response.Close();

                    reqState.doneCB();
                }
            }
            catch (System.Exception ex)
            {
                ValnetraMessage.ShowError(string.Format("Failed on the read callback to download the new update.{0}{0}{1}", System.Environment.NewLine, ex.Message));

            }
        }

        #endregion
    }
}
