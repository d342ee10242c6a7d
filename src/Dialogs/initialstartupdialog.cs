using System;
using System.Windows;
using System.Windows.Controls;
using Welnedor.DataStructures;
using Welnedor.Messaging;
using Microsoft.Win32;
using UsbComm.Tools;

namespace Welnedor.Dialogs
{
    public partial class InitialStartupDialog : Window
    {
        public InitialStartupDialog()
        {
            InitializeComponent();
            Tools.WindowTools.ApplyDefaultDialogTheme(this);

            // Closing without a true DialogResult asks the user to confirm exiting. Setting
            // DialogResult to true closes the dialog without that question.
            Closing += new System.ComponentModel.CancelEventHandler(InitialStartupDialog_Closing);
            btnLoadSite.Click += new RoutedEventHandler(btnLoadSite_Click);
            btnNewSite.Click += new RoutedEventHandler(btnNewSite_Click);

            lbStatus.Content = "";
        }

        void btnNewSite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failed load or an earlier failed attempt may have left the site partly filled;
                // start from a new one.
                Globals.CurrentSite = new Site();
                NewSiteDialog newSiteDialog = new NewSiteDialog();
                newSiteDialog.Owner = this;

                if (newSiteDialog.ShowDialog() == true)
                {
                    Globals.CurrentSite.FileName = string.Format("{0}{1}.xml", Globals.ApplicationDirectory, newSiteDialog.SiteName);
                    Globals.MainWindow.NewSiteName = newSiteDialog.SiteName;
                    Globals.MainWindow.NewNumberOfZones = newSiteDialog.ResultingZoneNumbers;
                    Globals.MainWindow.CreateDefaultSite();
                    Globals.MainWindow.IsSiteModified = true;
                    //Because this is a brand new site, it is the standard one. 
                    Globals.CurrentSite.Advisor = false;

                    //Add all of the buttons for the current site to the window.
                    Globals.MainWindow.AddZoneButtons();

                    ZoneProperties zp = new ZoneProperties(0)
                                        {
                                            Owner = Globals.MainWindow
                                        };

                    // The result of the zone dialog is ignored, so the site counts as created even
                    // if that dialog is cancelled.
                    zp.ShowDialog();

                    // Only a site that was fully created lets the main window continue.
                    DialogResult = true;

                    // Setting DialogResult above has already closed this dialog. The max ET lookup
                    // below still runs, and any exception from it is reported by the catch even
                    // though the site was created.
                    if (Globals.CurrentSite.UsbPod == "Smart Pod")
                    {
                        Weather.TeltetoET telteto = new Weather.TeltetoET();
                        telteto.getMaxET();
                    }
                }
            }
            catch (Exception ex)
            {
                ValnetraMessage.ShowError("Failed creating the site." + Environment.NewLine + Environment.NewLine + ex.Message);
            }
        }

        void btnLoadSite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog loadSite = new OpenFileDialog();
                loadSite.InitialDirectory = Globals.ApplicationDirectory;
                loadSite.Filter = "Xml document (*.xml)|*.xml";
                
                // LoadSite runs only after a file is picked. A false result leaves the dialog open
                // for another attempt, and the file name is recorded only after a successful load.
                if ((loadSite.ShowDialog() == true) &&
                    (Globals.CurrentSite.LoadSite(loadSite.FileName)))
                {
                    Globals.CurrentSite.FileName = loadSite.FileName;
                    Globals.MainWindow.ShowLoadedSite();

                    //All is well, set the dialog result to true, which means continue. 
                    DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                //If there was a problem with the site load, break nicely.
                ValnetraMessage.ShowError("Failed loading site." + Environment.NewLine + Environment.NewLine + ex.Message);
            }
        }

        void InitialStartupDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing with any result other than true, including the window's close button, asks
            // before exiting. Answering no cancels the close so a site can still be loaded or
            // created.
            if ((DialogResult != true) &&
                !ValnetraMessage.ShowYesNoQuestion("Without a schedule loaded, this application cannot be run. Are you sure you want to exit?"))
                e.Cancel = true;
        }
    }
}
