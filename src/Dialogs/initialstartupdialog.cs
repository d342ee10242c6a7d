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

            Closing += new System.ComponentModel.CancelEventHandler(InitialStartupDialog_Closing);
            btnLoadSite.Click += new RoutedEventHandler(btnLoadSite_Click);
            btnNewSite.Click += new RoutedEventHandler(btnNewSite_Click);

            lbStatus.Content = "";
        }

        void btnNewSite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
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

                    DialogResult = true;

                    //Add all of the buttons for the current site to the window.
                    Globals.MainWindow.AddZoneButtons();

                    ZoneProperties zp = new ZoneProperties(0)
                                        {
                                            Owner = Globals.MainWindow
                                        };

                    zp.ShowDialog();

                    if (Globals.CurrentSite.UsbPod == "Smart Pod")
                    {
                        Weather.TeltetoET telteto = new Weather.TeltetoET();
                        telteto.getMaxET();
                    }
                }
            }
            catch
            {
               
            }
        }

        void btnLoadSite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog loadSite = new OpenFileDialog();
                loadSite.InitialDirectory = Globals.ApplicationDirectory;
                loadSite.Filter = "Xml document (*.xml)|*.xml";
                
                if ((loadSite.ShowDialog() == true) &&
                    (Globals.CurrentSite.LoadSite(loadSite.FileName)))
                {
                    Globals.CurrentSite.FileName = loadSite.FileName;


                    //Add all of the buttons for the current site to the window.
                    Globals.MainWindow.AddZoneButtons();


                    //Update the year and stuff. 
                    Globals.MainWindow.setCalendarDays();
                    
                    Globals.MainWindow.tbZipCode.Text = Globals.CurrentSite.LocationName;
                    Globals.MainWindow.tbAvgTemp.Text = Globals.CurrentSite.Temperature.ToString();
                    Globals.MainWindow.setWeatherBoxes();

                    //All is well, set the dialog result to true, which means continue. 
                    DialogResult = true;

                    Globals.MainWindow.tbWeatherInformation.Text = string.Format("The weather information has not been updated since: {0}", Globals.CurrentSite.LastUpdate);//tell the user when it was last updated, or to please update it. 
                    Globals.MainWindow.setZone();

                    UsbLoggingTools logTool = new UsbLoggingTools();
                    foreach (Program prog in Globals.CurrentSite.ProgramList)
                    {
                        Globals.MainWindow.setProgramFrequency(prog.Index, (int)prog.ScheduleType);
                        Globals.MainWindow.setInterval(prog.Index);
                        for (int time = 0; time < Globals.MaximumStartTime; time++)
                        {
                            if (prog.IsStartTimeEnabled[time])
                                Globals.MainWindow.setStartTimes(prog.Index, time, prog.StartTimes[time].Hour, prog.StartTimes[time].Minute);
                        }
                    }


                    //now for the restrictions
                    Globals.MainWindow.previousRestriction = (int)Globals.CurrentSite.Restrictions.ScheduleType;
                    Globals.MainWindow.cbRestrictions.SelectedIndex = -1;
                    Globals.MainWindow.cbRestrictions.SelectedIndex = getRestrictionIndex((ScheduleTypes)Globals.MainWindow.previousRestriction);

                    switch ((int)Globals.CurrentSite.Restrictions.ScheduleType)
                    {
                        case (int)ScheduleTypes.WateringDays:
                            Globals.MainWindow.cbRestrictions.SelectedIndex = 1;
                            Globals.MainWindow.setRestrictionCalDays();
                            break;
                        case (int)ScheduleTypes.IntervalDays:
                            Globals.MainWindow.cbRestrictions.SelectedIndex = 0;
                            break;
                        case (int)ScheduleTypes.OddDays:
                            Globals.MainWindow.cbRestrictions.SelectedIndex = 2;
                            break;
                        case (int)ScheduleTypes.EvenDays:
                            Globals.MainWindow.cbRestrictions.SelectedIndex = 3;
                            break;
                        default:
                            Globals.MainWindow.cbRestrictions.SelectedIndex = 0;
                            break;
                    }
                   
                }
            }
            catch
            {
                //If there was a problem with the site load, break nicely.
            }
        }

        int getRestrictionIndex(ScheduleTypes restriction)
        {
            int index = 0;
            switch (restriction)
            {
                case ScheduleTypes.WateringDays:
                    index = 1;
                    break;
                case ScheduleTypes.IntervalDays:
                    index = 0;
                    break;
                case ScheduleTypes.Off:
                    index = 0;
                    break;
                case ScheduleTypes.OddDays:
                    index = 2;
                    break;
                case ScheduleTypes.EvenDays:
                    index = 1;
                    break;
                default:
                    index = 0;
                    break;
            }
            return index;
        }
        void InitialStartupDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((DialogResult != true) &&
                !ValnetraMessage.ShowYesNoQuestion("Without a schedule loaded, this application cannot be run. Are you sure you want to exit?"))
                e.Cancel = true;
        }
    }
}
