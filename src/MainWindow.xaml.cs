/*
 * Shows one irrigation site held in Globals.CurrentSite: its zones, three programs, watering
 * restrictions and weather. Every edit is written back into the site, and IsSiteModified is set.
 * Window_Loaded either loads the default site through ShowLoadedSite or leaves CreateDefaultSite
 * to fill a new one; both fill the controls from the site. The edit handlers then push control
 * changes back and redraw the calendar m_cal. m_showingPrograms keeps program controls that are
 * being filled from the site from echoing back as edits. Weather arrives through WeatherRetriever
 * events, which store averages, coordinates from a bundled CSV and then elevation, and on "Time
 * Pod" sites they rerun the advisor.
 */
namespace Welnedor
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Documents;
    using Welnedor.Dialogs;
    using System.Windows.Controls.Primitives;
    using Welnedor.Messaging;
    using Welnedor.Controls;
    using Welnedor.Weather;
    using System.Diagnostics;
    using System.Windows.Interop;
    using UsbComm.Tools;
    using Welnedor.Advisor;
    using Welnedor.DataStructures;
    using Welnedor.Factories;
    using Welnedor.Tools;
    using Welnedor.Tools.BindingConverters;

    public partial class MainWindow : Window
    {
        #region Fields and Properties
        /// <summary>
        /// Set while the window shows a program's values, so the edit handlers leave the program alone.
        /// </summary>
        private bool m_showingPrograms;
        /// <summary>
        /// Last known presence of the controller. It is read when the window handle is created and
        /// flipped by WndProc, so each real change raises exactly one event.
        /// </summary>
        private bool m_devicePresent;
        /// <summary>
        /// Armed by each forecast request and cleared by the first reported failure, so a request
        /// shows at most one error dialog.
        /// </summary>
        private bool ShowErrorMessage;
        /// <summary>
        /// Start time inputs in program-major order, four per program. setStartTimes indexes it as
        /// program * Globals.MaximumStartTime + slot; when that constant is 4, program 1 slot 2 is
        /// element 6.
        /// </summary>
        private TimeInput[] m_startTimeInputs;
        /// <summary>
        /// Serves the print preview and page setup menu items.
        /// </summary>
        private SchedulePrintManager m_printManager = new SchedulePrintManager();
        /// <summary>
        /// Sent to the window when devices arrive or leave; WndProc rechecks presence whenever it
        /// arrives.
        /// </summary>
        private const int WM_DEVICECHANGE = 0x0219;

        public bool m_manualMode;
        /// <summary>
        /// The site's restriction schedule type as an int, stored by ShowLoadedSite just before it
        /// selects the restriction entry.
        /// </summary>
        public int previousRestriction;

        /// <summary>
        /// Set by the edit handlers and read by Window_Closing to decide whether to offer a save.
        /// ShowLoadedSite clears it last, and setZone restores whatever value it had before
        /// rebinding.
        /// </summary>
        public bool IsSiteModified { get; set; }

        /// <summary>
        /// The zone count chosen in the new site dialog; CreateDefaultSite adds that many zones.
        /// </summary>
        public byte NewNumberOfZones { get; set; }

        public string NewSiteName { get; set; }

        /// <summary>
        /// Program run times of the selected zone, as shown. A raised value stops where the
        /// program would run into its next start time.
        /// </summary>
        public int ProARuntime { get { return int.Parse(tbProARunTime.Text); } set { setRuntime(0, value, tbProARunTime); } }
        /// <summary>
        /// The getters parse the box text, so text that is not a whole number throws
        /// FormatException; the scroll handlers that step these properties catch it.
        /// </summary>
        public int ProBRuntime { get { return int.Parse(tbProBRunTime.Text); } set { setRuntime(1, value, tbProBRunTime); } }
        public int ProCRuntime { get { return int.Parse(tbProCRunTime.Text); } set { setRuntime(2, value, tbProCRunTime); } }

        /// <summary>
        /// Raised when the controller is plugged in or removed.
        /// </summary>
        public event EventHandler DeviceConnected;
        /// <summary>
        /// Both events are raised from WndProc with this window as sender and EventArgs.Empty.
        /// </summary>
        public event EventHandler DeviceDisconnected;
        #endregion

        #region Start and Close
        /// <summary>
        /// Builds the controls that are generated in code rather than in XAML, and wires every
        /// start time input to one handler.
        /// </summary>
        public MainWindow()
        {
            // Must run first, because every named control used below is created here.
            InitializeComponent();
            m_cal.setTimeInputList();

            // Each combo gets its enumeration's names in order, so SelectedIndex is the value's
            // position, the same position getImage uses to pick an image.
            cbExposure.SetEnumerationBased(typeof(ExposureTypes));
            cbSprinkler.SetEnumerationBased(typeof(SprinklerTypes));
            cbPlant.SetEnumerationBased(typeof(PlantTypes));
            cbSlope.SetEnumerationBased(typeof(SlopeTypes));
            cbSoil.SetEnumerationBased(typeof(SoilTypes));
            cbHumidity.SetEnumerationBased(typeof(HumidityTypes));
            cbWind.SetEnumerationBased(typeof(WindTypes));

            // Each frequency entry sits at the index of its ScheduleTypes value.
            foreach (ComboBox cb in new ComboBox[] { cbProAFrequency, cbProBFrequency, cbProCFrequency })
                cb.AddItems("Watering Days", "Interval Days", "Off", "Odd Days", "Even Days");
            // Seven day boxes per program panel. cbProgramDay_Click finds the program from the
            // panel's Tag, not from the box.
            foreach (Panel panel in new Panel[] { spProADays, spProBDays, spProCDays })
            {
                // DayOfWeek counts Sunday as 0, so the boxes run from Su to Sa.
                for (int day = 0; day < 7; day++)
                {
                    // Tag holds the day's flag as 1 << day, so Sunday is 1, Monday 2 and Saturday
                    // 64. The label is the first two letters of the DayOfWeek name.
                    CheckBox cb = new CheckBox { Content = ((DayOfWeek)day).ToString().Substring(0, 2), Tag = (ScheduledDays)(1 << day), Margin = new Thickness(0, 0, 4, 0) };
                    // One handler serves all 21 day boxes.
                    cb.Click += cbProgramDay_Click;
                    panel.Children.Add(cb);
                }
            }

            // Slots run A1 to A4, then B1 to B4, then C1 to C4; setStartTimes relies on this
            // order.
            m_startTimeInputs = new TimeInput[] { tiProAStartTime1, tiProAStartTime2, tiProAStartTime3, tiProAStartTime4,
                                                  tiProBStartTime1, tiProBStartTime2, tiProBStartTime3, tiProBStartTime4,
                                                  tiProCStartTime1, tiProCStartTime2, tiProCStartTime3, tiProCStartTime4 };
            // Every start time edit goes through startTime_PropertyChanged, which does nothing
            // while m_showingPrograms is set.
            foreach (TimeInput ti in m_startTimeInputs)
                ti.PropertyChanged += startTime_PropertyChanged;
        }

        /// <summary>
        /// The window handle exists by this point, so this is the earliest place the message hook
        /// can be attached.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Reading presence before hooking means the first WM_DEVICECHANGE is compared against
            // the real state rather than the default false.
            m_devicePresent = UsbComm.Win32Usb.IsDevicePresent;
            // WndProc sees every message to this window and never sets handled, so WPF still
            // processes them all.
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc);
        }

        /// <summary>
        /// Settings first, then the licence agreement until it is accepted, then the default
        /// site or, without one, the startup dialog.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The application directory must exist before settings are loaded or sites are saved
            // into it.
            Directory.CreateDirectory(Globals.ApplicationDirectory);
            // Settings are loaded before the agreement check because LicenseAgreement is one of
            // them.
            Preferences.Current.LoadSettings();
            if (!Preferences.Current.LicenseAgreement)
            {
                new LicenseAgreement { Owner = this }.ShowDialog();
                // Declining closes this window from the agreement's own Closing handler.
                if (!Preferences.Current.LicenseAgreement)
                    return;
            }

            // The default file may be missing; then the code falls through to a new site and the
            // startup dialog.
            string fileName = Preferences.Current.DefaultFileName;
            try
            {
                // A LoadSite result of false takes the same new-site path as a missing file or a
                // thrown exception.
                if (File.Exists(fileName) && Globals.CurrentSite.LoadSite(fileName))
                {
                    ShowLoadedSite();
                    return;
                }
            }
            catch
            {
                // A malformed file leaves a partly loaded site; start from a new one.
            }
            // Replaces whatever a failed load left in the current site.
            Globals.CurrentSite = new Site();
            // ShowDialog returns a nullable bool, so both false and null close the main window.
            if (new InitialStartupDialog { Owner = this }.ShowDialog() != true)
                Close();
        }

        /// <summary>
        /// With nothing changed, the close goes ahead. Yes saves and cancels the close if SaveSite
        /// returns false. No closes without saving. Cancel, or dismissing the question, keeps the
        /// window open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!IsSiteModified)
                return;
            switch (ValnetraMessage.ShowYesNoCancelQuestion("The site \"" + Globals.CurrentSite.Name + "\" has changed. Do you want to save it?"))
            {
                case MessageBoxResult.Yes:
                    e.Cancel = !Globals.CurrentSite.SaveSite();
                    break;
                case MessageBoxResult.No:
                    break;
                default:
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// Raises DeviceConnected or DeviceDisconnected when a device change alters whether the
        /// controller is present.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // WM_DEVICECHANGE arrives for any device, so presence is queried again; only a change
            // from the stored state goes further.
            if (msg == WM_DEVICECHANGE && UsbComm.Win32Usb.IsDevicePresent != m_devicePresent)
            {
                // The comparison has just shown the states differ, so toggling yields the new
                // state without a second query.
                m_devicePresent = !m_devicePresent;
                // Plays the animation for the new state before the event handlers run.
                this.CallAnimation(m_devicePresent ? AnimationTypes.USBOn : AnimationTypes.USBOff);
                // The handler is copied to a local before the null check, so it cannot become null
                // between the check and the call.
                EventHandler handler = m_devicePresent ? DeviceConnected : DeviceDisconnected;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            // Zero with handled left false lets normal message processing continue.
            return IntPtr.Zero;
        }
        #endregion

        #region Site
        /// <summary>
        /// Gives the new site NewNumberOfZones zones, numbered and stationed from 1, with program
        /// A starting at the site's advisor start time.
        /// </summary>
        public void CreateDefaultSite()
        {
            Site site = Globals.CurrentSite;
            // Numbers run from 1 to NewNumberOfZones inclusive; a count of 0 adds no zones.
            for (int number = 1; number <= NewNumberOfZones; number++)
                site.AddZone("Zone " + number, number);
            // Each zone's station is its Index cast to byte.
            foreach (Zone zone in site.ZoneList)
                zone.Station = (byte)zone.Index;

            // Only the time of day is kept; the date is simply today's.
            DateTime today = DateTime.Now;
            // AdvisorStartTime is in minutes. The hour is minutes / 60 wrapped at 24, and the
            // minute is minutes % 60. For example, 390 gives 6:30 and 1500 gives 1:00.
            site.ProgramList[0].StartTimes[0] = new DateTime(today.Year, today.Month, today.Day, site.AdvisorStartTime / 60 % 24, site.AdvisorStartTime % 60, 0);
            // Selections first, because setZone below reads Globals.SelectedZone.
            setCalendarDays();
            showPrograms();
            // Runs last, after the program controls are filled.
            setZone();
        }

        /// <summary>
        /// Fills the window from the site just loaded into Globals.CurrentSite.
        /// </summary>
        public void ShowLoadedSite()
        {
            //Add all of the buttons for the current site to the window.
            Globals.MainWindow.AddZoneButtons();


            //Update the year and stuff. 
            Globals.MainWindow.setCalendarDays();
            
            // Setting the text runs tbZipCode_TextChanged, which trims the text one character at a
            // time until it parses as an int or is empty.
            Globals.MainWindow.tbZipCode.Text = Globals.CurrentSite.LocationName;
            // This runs tbAvgTemp_TextChanged, which moves the temperature scroll bar, writes the
            // value back and sets IsSiteModified; the last line of this method clears the flag
            // again.
            Globals.MainWindow.tbAvgTemp.Text = Globals.CurrentSite.Temperature.ToString();
            // Sets the temperature text again when below 212, and selects the humidity and wind
            // entries.
            Globals.MainWindow.setWeatherBoxes();

            // LastUpdate is formatted with the current culture's default date and time pattern.
            Globals.MainWindow.tbWeatherInformation.Text = string.Format("The weather information has not been updated since: {0}", Globals.CurrentSite.LastUpdate);//tell the user when it was last updated, or to please update it. 
            // setCalendarDays has already pointed Globals.SelectedZone at the first zone, so this
            // shows that zone.
            Globals.MainWindow.setZone();

            // Fills the program frequencies, intervals and start times under the m_showingPrograms
            // guard.
            showPrograms();


            //now for the restrictions
            Globals.MainWindow.previousRestriction = (int)Globals.CurrentSite.Restrictions.ScheduleType;
            // Clearing the selection first means the next assignment always raises
            // cbRestrictions_SelectionChanged, even when the index is unchanged, so the day boxes
            // are shown or hidden to match.
            Globals.MainWindow.cbRestrictions.SelectedIndex = -1;
            // Maps the stored type back to its combo entry; cbRestrictions_SelectionChanged then
            // writes the type back through NewSiteDialog.setExclusionType.
            Globals.MainWindow.cbRestrictions.SelectedIndex = getRestrictionIndex((ScheduleTypes)Globals.MainWindow.previousRestriction);

            // Assigns the same index again per type. Only Watering Days also fills the day boxes
            // and images from the restriction mask.
            switch (Globals.CurrentSite.Restrictions.ScheduleType)
            {
                case ScheduleTypes.WateringDays:
                    // Already selected above, so this raises no second SelectionChanged.
                    Globals.MainWindow.cbRestrictions.SelectedIndex = 1;
                    Globals.MainWindow.setRestrictionCalDays();
                    break;
                case ScheduleTypes.IntervalDays:
                    Globals.MainWindow.cbRestrictions.SelectedIndex = 0;
                    break;
                case ScheduleTypes.OddDays:
                    Globals.MainWindow.cbRestrictions.SelectedIndex = 2;
                    break;
                case ScheduleTypes.EvenDays:
                    Globals.MainWindow.cbRestrictions.SelectedIndex = 3;
                    break;
                default:
                    Globals.MainWindow.cbRestrictions.SelectedIndex = 0;
                    break;
            }
            // The Send button is hidden only when UsbPod equals "Moisture Sensor" exactly.
            toggleSendButton(Globals.CurrentSite.UsbPod == "Moisture Sensor");
            // Clears the flag that the handlers set while the controls were being filled.
            IsSiteModified = false;
        }

        /// <summary>
        /// Maps a schedule type to its cbRestrictions entry: Interval Days 0, Watering Days 1, Odd
        /// Days 2, Even Days 3. Off and any other value share entry 0.
        /// </summary>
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
                    index = 3;
                    break;
                default:
                    index = 0;
                    break;
            }
            return index;
        }

        /// <summary>
        /// One tile per zone of the site, then blank tiles up to the maximum zone count.
        /// </summary>
        public void AddZoneButtons()
        {
            // Cleared first so that loading another site replaces the tiles instead of adding to
            // them.
            gridZones.Children.Clear();
            // Always MaximumZone tiles. With 3 zones, tiles 0 to 2 show zones and the rest are
            // blank; zones past MaximumZone get no tile.
            for (int i = 0; i < Globals.MaximumZone; i++)
                gridZones.Children.Add(i < Globals.CurrentSite.ZoneList.Count ? ZoneGridFactory.CreateZoneGrid(i, Globals.CurrentSite.ZoneList[i]) : ZoneGridFactory.CreateBlankGrid(i));
        }

        /// <summary>
        /// Points the selections at the site's first program and zone; setting the zone raises
        /// SelectedZoneChanged on every set, which redraws the calendar.
        /// </summary>
        public void setCalendarDays()
        {
            // FirstOrDefault yields null for an empty list, and setZone returns early on a null
            // zone.
            Globals.SelectedProgram = Globals.CurrentSite.ProgramList.FirstOrDefault();
            Globals.SelectedZone = Globals.CurrentSite.ZoneList.FirstOrDefault();
        }

        /// <summary>
        /// A moisture sensor is sent no schedule, so it has no Send button.
        /// </summary>
        public void toggleSendButton(bool isMoistureSensor)
        {
            // Collapsed rather than Hidden, so the button takes no layout space.
            btnSendSchedule.Visibility = isMoistureSensor ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// With auto save on, a save that returns false stops the send. Otherwise the only visible
        /// result is a prompt when the controller is absent.
        /// </summary>
        private void btnSendSchedule_Click(object sender, RoutedEventArgs e)
        {
            if (Preferences.Current.AutoSaveWhenSend && !Globals.CurrentSite.SaveSite())
                return;
            // The transfer itself belongs to the controller's USB library.
            if (!UsbComm.Win32Usb.IsDevicePresent)
                ValnetraMessage.ShowInformation(string.Format("Please connect the {0} to your USB port to send the schedule.", Globals.CurrentSite.UsbPod));
        }
        #endregion

        #region Zone
        /// <summary>
        /// Static so callers without a window reference can select a zone; it reaches the window
        /// through Globals.MainWindow.
        /// </summary>
        public static void SetSelectedZone(Zone zone)
        {
            Globals.SelectedZone = zone;
            Globals.MainWindow.setZone();
        }

        /// <summary>
        /// Shows the selected zone: its five combos bound to it, its seasonal adjust and its
        /// program run times.
        /// </summary>
        public void setZone()
        {
            Zone zone = Globals.SelectedZone;
            if (zone == null)
                return;
            // Rebinding and the slider update below run handlers that set IsSiteModified, so the
            // flag is saved here and restored at the end.
            bool modified = IsSiteModified;
            // Each binding ties a combo's SelectedIndex to a zone property through
            // EnumIntConverter; rebinding moves all five combos to the new zone.
            BindingTools.AddDataBinding("Exposure", zone, Selector.SelectedIndexProperty, cbExposure, EnumIntConverter.Converter);
            BindingTools.AddDataBinding("Sprinkler", zone, Selector.SelectedIndexProperty, cbSprinkler, EnumIntConverter.Converter);
            BindingTools.AddDataBinding("Plant", zone, Selector.SelectedIndexProperty, cbPlant, EnumIntConverter.Converter);
            BindingTools.AddDataBinding("Slope", zone, Selector.SelectedIndexProperty, cbSlope, EnumIntConverter.Converter);
            BindingTools.AddDataBinding("Soil", zone, Selector.SelectedIndexProperty, cbSoil, EnumIntConverter.Converter);
            // If the value differs, this raises sZoneSeasonalAdjust_ValueChanged, which writes
            // SeasonAdjust back and rescales the run time boxes; the loop below overwrites them.
            sZoneSeasonalAdjust.Value = zone.SeasonAdjust;
            tbZoneSeasonAdjust.Text = zone.SeasonAdjust.ToString();
            TextBox[] runtimeBoxes = { tbProARunTime, tbProBRunTime, tbProCRunTime };
            for (int i = 0; i < runtimeBoxes.Length; i++)
                runtimeBoxes[i].Text = (zone.Runtimes[i] * zone.SeasonAdjust / 100).ToString();
            IsSiteModified = modified;
        }

        /// <summary>
        /// The value shown in the box is the baseline. A lower value passes straight through, and a
        /// higher one is limited by the overlap check. The program's zone subscription then follows
        /// the sign of the value.
        /// </summary>
        private void setRuntime(int program, int value, TextBox runtimeBox)
        {
            // Throws on text that is not a whole number; the scroll handlers that reach here catch
            // it.
            int shown = int.Parse(runtimeBox.Text);
            // Example: shown 10, requested 11. With max 8, Math.Min(11, Math.Max(8, 10)) is 10, so
            // nothing changes; with max 15 the result is 11.
            if (value > shown)
            {
                // The selected program is switched to this one before the overlap check, as
                // startTime_PropertyChanged also does before its check.
                Globals.SelectedProgram = Globals.CurrentSite.ProgramList[program];
                int max = new OverlapHandler().MaxRuntimeWithoutOverlap(new ScheduledEvent(Globals.SelectedZone.Index, program, 0, 0));
                // A raise never lowers the run time, even where other zones already fill the gap.
                value = Math.Min(value, Math.Max(max, shown));
            }
            // A negative request shows 0, but it is still not above 0, so it unsubscribes the
            // zone.
            runtimeBox.Text = Math.Max(value, 0).ToString();
            // The zone belongs to the program while it runs in it.
            if (value > 0)
                Globals.CurrentSite.ProgramList[program].SubscribeZone(Globals.SelectedZone.Index);
            else
                Globals.CurrentSite.ProgramList[program].UnsubscribeZone(Globals.SelectedZone.Index);
        }

        /// <summary>
        /// One image helper per zone property; each passes its file name prefix and its enumeration
        /// to getImage.
        /// </summary>
        public static string getExposureImage(int exposure) { return getImage("Exposure", typeof(ExposureTypes), exposure); }
        public static string getPlantImage(int plant) { return getImage("Plant", typeof(PlantTypes), plant); }
        public static string getSoilImage(int soil) { return getImage("Soil", typeof(SoilTypes), soil); }
        public static string getSprinklerImage(int sprinkler) { return getImage("Sprinkler", typeof(SprinklerTypes), sprinkler); }
        public static string getSlopeImage(int slope) { return getImage("Slope", typeof(SlopeTypes), slope); }

        /// <summary>
        /// The image file for a zone value, named after the combo entry at that index; a value
        /// that was never set has the blank image.
        /// </summary>
        private static string getImage(string kind, Type enumType, int value)
        {
            // Enum.GetNames orders names by value, matching the combo entries added in the
            // constructor.
            string[] names = Enum.GetNames(enumType);
            // A value of 1 gives the prefix, the second enumeration name and ".png". A value of
            // -1, or one past the last name, gives Blank.png.
            return value >= 0 && value < names.Length ? kind + names[value] + ".png" : "Blank.png";
        }
        #endregion

        #region Programs
        /// <summary>
        /// Shows every program's schedule type, interval and enabled start times.
        /// </summary>
        private void showPrograms()
        {
            // Set for the whole fill, so every handler triggered by the control changes below
            // returns without writing to a program.
            m_showingPrograms = true;
            // All start times are disabled first; only the slots a program enables are switched
            // back on.
            foreach (TimeInput ti in m_startTimeInputs)
                ti.Enabled = false;
            UsbLoggingTools logTool = new UsbLoggingTools();
            foreach (Program prog in Globals.CurrentSite.ProgramList)
            {
                // The schedule type's int value is used directly as the combo index, matching the
                // entry order added in the constructor.
                Globals.MainWindow.setProgramFrequency(prog.Index, (int)prog.ScheduleType);
                Globals.MainWindow.setInterval(prog.Index);
                // Reads Globals.MaximumStartTime slots from each program's IsStartTimeEnabled and
                // StartTimes.
                for (int time = 0; time < Globals.MaximumStartTime; time++)
                {
                    if (prog.IsStartTimeEnabled[time])
                        Globals.MainWindow.setStartTimes(prog.Index, time, prog.StartTimes[time].Hour, prog.StartTimes[time].Minute);
                }
            }
            // Cleared only after all programs are shown.
            m_showingPrograms = false;
        }

        /// <summary>
        /// Saves and restores the guard, so it works both inside showPrograms, where the guard is
        /// already set, and from startTime_PropertyChanged, where it is not.
        /// </summary>
        public void setStartTimes(int program, int slot, int hour, int minute)
        {
            bool showing = m_showingPrograms;
            m_showingPrograms = true;
            // Maps program and slot onto the program-major list, four inputs per program.
            TimeInput ti = m_startTimeInputs[program * Globals.MaximumStartTime + slot];
            ti.Hour = hour;
            ti.Minute = minute;
            // Enabled is set after the time, so a slot is never enabled while still showing its
            // old time.
            ti.Enabled = true;
            m_showingPrograms = showing;
        }

        /// <summary>
        /// Selects the program's schedule type and shows its days for Watering Days.
        /// </summary>
        public void setProgramFrequency(int program, int scheduleType)
        {
            // The same save-and-restore guard as setStartTimes.
            bool showing = m_showingPrograms;
            m_showingPrograms = true;
            // May raise cbProgramFrequency_SelectionChanged, which returns while the guard is set.
            new ComboBox[] { cbProAFrequency, cbProBFrequency, cbProCFrequency }[program].SelectedIndex = scheduleType;
            Panel days = new Panel[] { spProADays, spProBDays, spProCDays }[program];
            // The day panel is visible only for Watering Days.
            days.Visibility = scheduleType == (int)ScheduleTypes.WateringDays ? Visibility.Visible : Visibility.Collapsed;
            foreach (CheckBox cb in days.Children)
                cb.IsChecked = (Globals.CurrentSite.ProgramList[program].ScheduleDays & (ScheduledDays)cb.Tag) != 0;
            m_showingPrograms = showing;
        }

        public void setInterval(int program)
        {
            bool showing = m_showingPrograms;
            m_showingPrograms = true;
            // Shows the program's stored interval; tbProgramInterval_TextChanged returns under the
            // guard.
            new TextBox[] { tbProAInterval, tbProBInterval, tbProCInterval }[program].Text = Globals.CurrentSite.ProgramList[program].IntervalDays.ToString();
            m_showingPrograms = showing;
        }

        /// <summary>
        /// Redraws the calendar after a program edit and marks the site modified.
        /// </summary>
        private void programEdited()
        {
            // Redraws the calendar so the edit is visible at once.
            m_cal.showZoneRectangles();
            IsSiteModified = true;
        }

        /// <summary>
        /// Writes a start time edit back to its program. An enabled start time that would overlap
        /// the program's other enabled start times moves to the nearest free time.
        /// </summary>
        private void startTime_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (m_showingPrograms)
                return;
            try
            {
                // The input carries its own program and slot through Program and Index.
                TimeInput ti = (TimeInput)sender;
                Program prog = Globals.CurrentSite.ProgramList[ti.Program];
                DateTime today = DateTime.Now;
                // The new enabled state and time (with today's date) are stored first, so the
                // overlap check sees the edited value.
                prog.IsStartTimeEnabled[ti.Index] = ti.Enabled;
                prog.StartTimes[ti.Index] = new DateTime(today.Year, today.Month, today.Day, ti.Hour, ti.Minute, 0);
                if (ti.Enabled)
                {
                    // The selected program is switched before the check, as setRuntime also does.
                    Globals.SelectedProgram = prog;
                    bool scheduleIsFull;
                    // Searches downward from the edited time for a start that does not overlap the
                    // program's other enabled times.
                    DateTime available = new OverlapHandler().GetAvailableStartTime(new ScheduledEvent(0, prog.Index, ti.Index, 0), Direction.Down, out scheduleIsFull);
                    // When no free time exists, an error is shown and the entered time stays
                    // stored.
                    if (scheduleIsFull)
                        ValnetraMessage.ShowError("The schedule of this program is full; no start time is free of overlaps.");
                    else if (available != prog.StartTimes[ti.Index])
                    {
                        // The moved time is stored, then shown through setStartTimes, whose guard
                        // keeps this handler from re-entering on the Hour and Minute changes.
                        prog.StartTimes[ti.Index] = available;
                        setStartTimes(prog.Index, ti.Index, available.Hour, available.Minute);
                    }
                }
                // Runs for disabled slots too, so switching a slot off also redraws the calendar
                // and marks the site modified.
                programEdited();
            }
            catch { ;/* ignore */ }
        }

        private void cbProgramFrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // -1 occurs while a selection is being cleared and is skipped along with guarded
            // changes.
            if (m_showingPrograms || cb.SelectedIndex == -1)
                return;
            // The combo's Tag holds the program index as a string.
            int program = int.Parse((string)cb.Tag);
            // The entry index is cast straight to ScheduleTypes, because the entries follow that
            // enumeration's order.
            Globals.CurrentSite.ProgramList[program].ScheduleType = (ScheduleTypes)cb.SelectedIndex;
            // Rerun so the day panel's visibility and boxes match the new type.
            setProgramFrequency(program, cb.SelectedIndex);
            programEdited();
        }

        private void tbProgramInterval_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            int days;
            // Text that does not parse, or lies outside 1 to MaximumIntervalDay, is ignored; the
            // program keeps its previous interval and the box is left as typed.
            if (m_showingPrograms || !int.TryParse(tb.Text, out days) || days < 1 || days > Globals.MaximumIntervalDay)
                return;
            // The text box's Tag holds the program index as a string.
            Globals.CurrentSite.ProgramList[int.Parse((string)tb.Tag)].IntervalDays = days;
            programEdited();
        }

        private void cbProgramDay_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // The program index comes from the Tag of the day box's parent panel.
            Program prog = Globals.CurrentSite.ProgramList[int.Parse((string)((FrameworkElement)cb.Parent).Tag)];
            // IsChecked is nullable, so the comparison with true treats null as unchecked.
            if (cb.IsChecked == true)
                prog.AddScheduleDay((ScheduledDays)cb.Tag);
            else
                prog.RemoveScheduleDay((ScheduledDays)cb.Tag);
            programEdited();
        }
        #endregion

        #region Weather and Advisor
        private void btnGetForecast_Click(object sender, RoutedEventArgs e)
        {
            // Re-armed so the first failure of this request is reported.
            ShowErrorMessage = true;
            pbForecastProgress.Visibility = Visibility.Visible;
            // A new retriever per click, with its own set of handlers.
            WeatherRetriever weather = new WeatherRetriever();
            weather.MultipleLocationsFound += weather_MultipleLocationsFound;
            weather.WeatherLoadedAsync += weather_WeatherLoadedAsync;
            // Runs after weather_WeatherLoadedAsync has stored the site's latitude and longitude.
            weather.WeatherLoadedAsync += weather_GetElevation;
            weather.WeatherLoadFailed += weather_WeatherLoadFailed;
            // Searches with the text currently in the zip code box.
            weather.GetWeatherAsync(tbZipCode.Text);
        }

        /// <summary>
        /// Fetches the site's altitude for its new location; a failure keeps the old altitude.
        /// </summary>
        private void weather_GetElevation(object sender, WeatherCompletedAsyncEventArgs e)
        {
            GetElevation elevation = new GetElevation();
            // Stores the elevation when the lookup completes.
            elevation.GetElevationCompleted += (s, args) => Globals.CurrentSite.Altitude = args.Elevation;
            // Longitude is passed before latitude.
            elevation.GetElevationAsync(Globals.CurrentSite.Longitude, Globals.CurrentSite.Latitude);
        }

        /// <summary>
        /// Shows the site's temperature, humidity and wind; a value that was never set selects
        /// nothing.
        /// </summary>
        public void setWeatherBoxes()
        {
            Site site = Globals.CurrentSite;
            // Text of 212 or more is left as it was.
            if (site.Temperature < 212)
                tbAvgTemp.Text = site.Temperature.ToString();
            // The bands of the humidity and wind entries, High first.
            cbHumidity.SelectedIndex = site.Humidity > 60 ? 0 : site.Humidity >= 30 ? 1 : site.Humidity >= 0 ? 2 : -1;
            // Humidity above 60 gives entry 0, 30 to 60 gives 1, 0 to 29 gives 2, and negative
            // gives none. Wind above 10 gives 0, 6 to 10 gives 1, 2 to 5 gives 2, 0 or 1 gives 3,
            // and negative gives none. For example, a wind of 7 selects entry 1.
            cbWind.SelectedIndex = site.Wind > 10 ? 0 : site.Wind > 5 ? 1 : site.Wind > 1 ? 2 : site.Wind >= 0 ? 3 : -1;
        }

        private void btnRunAdvisor_Click(object sender, RoutedEventArgs e)
        {
            // The same calculation also runs after a "Time Pod" forecast loads.
            RunAdvisorCalculation();
        }

        /// <summary>
        /// Suggests each zone's run time, cycles, soak time and interval from the site's weather
        /// and the zone's settings, and uses the run time in every program that uses the advisor.
        /// </summary>
        public void RunAdvisorCalculation()
        {
            // Checks only the window's combos and the selected zone, and writes any complaint into
            // the advisor output.
            if (!IsValuesAllValid())
                return;
            Site site = Globals.CurrentSite;
            InputTranslate translate = new InputTranslate();
            StringBuilder sb = new StringBuilder();
            // Each zone has its own try, so one zone that fails adds a line and the others are
            // still calculated.
            foreach (Zone zone in site.ZoneList)
            {
                try
                {
                    // Month and day are today's. Both maximum and minimum temperature are the
                    // site's single average converted from Fahrenheit. The sensor height is fixed
                    // at 2 and the adjust at 100.
                    ZoneData data = new ZoneData
                    {
                        Month = DateTime.Now.Month,
                        Day = DateTime.Now.Day,
                        Latitude = site.Latitude,
                        Altitude = site.Altitude,
                        MaxTemperature = translate.FahrenheitToCelsius(site.Temperature),
                        MinTemperature = translate.FahrenheitToCelsius(site.Temperature),
                        Humidity = translate.GetHumidity(site.Humidity),
                        Wind = translate.GetWind(site.Wind),
                        SensorHeight = 2,
                        Exposure = translate.GetExposure(zone.Exposure),
                        PlantType = (int)zone.Plant,
                        SoilType = (int)zone.Soil,
                        Slope = translate.GetSlope(zone.Slope),
                        SprinklerType = (int)zone.Sprinkler,
                        PercentAdjust = 100
                    };
                    // "Time Pod" sites call the one-argument overload; every other pod passes true
                    // as a second argument.
                    RunTimeReturnValue result = site.UsbPod == "Time Pod" ? new RunTime().CalculateRunTime_Interval(data) : new RunTime().CalculateRunTime_Interval(data, true);
                    zone.SuggestedRunTime = result.SuggestedRunTime;
                    zone.SuggestedNumberOfCycles = result.SuggestedCycles;
                    zone.SuggestedSoakTime = result.SuggestedSoakTime;
                    // AllowableDepletionDays becomes the zone's suggested interval.
                    zone.SuggestedInterval = result.AllowableDepletionDays;
                    // Only programs with UseAdvisor set receive the suggested run time, at the
                    // program's index in Runtimes.
                    foreach (Program prog in site.ProgramList)
                        if (prog.UseAdvisor)
                            zone.Runtimes[prog.Index] = result.SuggestedRunTime;
                    sb.AppendLine(string.Format("{0}: {1} min, {2} cycle(s), soak {3} min, every {4} day(s)", zone.Name, result.SuggestedRunTime, result.SuggestedCycles, result.SuggestedSoakTime, result.AllowableDepletionDays));
                }
                catch (Exception)
                {
                    // Any exception for a zone adds this line in place of its results.
                    sb.AppendLine(zone.Name + ": please complete zone information.");
                }
            }
            // The restriction days line is added only for Watering Days.
            if (site.Restrictions.ScheduleType == ScheduleTypes.WateringDays)
                sb.AppendLine("Watering days: " + showRestrictionDays());
            tbAdvisorOutput.Text = sb.ToString();
            // Refreshes the run time boxes from the updated Runtimes.
            setZone();
            m_cal.showZoneRectangles();
            IsSiteModified = true;
        }

        public void displayETSchedule()
        {
            m_cal.zoomETSchedule();
        }
        #endregion

        #region Calendar Restrictions
        /// <summary>
        /// Checks the day's box and shows its image when its bit is set, clears both otherwise.
        /// </summary>
        public void setRestrictionDays(int day, int maskedBit)
        {
            // Index 0 is Sunday through 6 for Saturday. Any nonzero maskedBit counts as set, so
            // callers pass mask & bit without shifting.
            CheckBox[] boxes = { cbRestrictionSun, cbRestrictionMon, cbRestrictionTue, cbRestrictionWed, cbRestrictionThu, cbRestrictionFri, cbRestrictionSat };
            Image[] images = { imgRestrictionSun, imgRestrictionMon, imgRestrictionTue, imgRestrictionWed, imgRestrictionThu, imgRestrictionFri, imgRestrictionSat };
            boxes[day].IsChecked = maskedBit != 0;
            // Hidden rather than Collapsed, so the row keeps its layout.
            images[day].Visibility = maskedBit != 0 ? Visibility.Visible : Visibility.Hidden;
        }
        #endregion

        #region Menu
        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            Globals.CurrentSite.SaveSite();
        }

        private void menuSaveAs_Click(object sender, RoutedEventArgs e)
        {
            Globals.CurrentSite.SaveSite(null);
        }

        private void menuPrintPreview_Click(object sender, RoutedEventArgs e)
        {
            m_printManager.ShowPrintPreview();
        }

        private void menuPageSetup_Click(object sender, RoutedEventArgs e)
        {
            m_printManager.ShowPageSetupDialog();
        }

        private void menuExit_Click(object sender, RoutedEventArgs e)
        {
            // Close runs Window_Closing, so unsaved changes still prompt.
            Close();
        }

        private void menuPreferences_Click(object sender, RoutedEventArgs e)
        {
            new UserPreferences { Owner = this }.ShowDialog();
        }

        private void menuFirmwareUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The controller's firmware version is not known here; SoftwareUpdate reads none as 0.0.
            new SoftwareUpdate(null).UpdateAvailable();
        }

        private void menuAbout_Click(object sender, RoutedEventArgs e)
        {
            new AboutDialog { Owner = this }.ShowDialog();
        }

        private void menuUserGuide_Click(object sender, RoutedEventArgs e)
        {
            // "Smart Pod" sites open one guide address and every other pod opens the other;
            // Process.Start passes the address to the shell.
            Process.Start(Globals.CurrentSite.UsbPod == "Smart Pod" ? Globals.UserGuideSmart_URL : Globals.UserGuideTime_URL);
        }

        /// <summary>
        /// Opens the address in the menu item's Tag.
        /// </summary>
        private void menuLink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start((string)((MenuItem)sender).Tag);
        }
        #endregion

        #region Settings Tab, Seasonal Adjust,  Program Runtime
        /// <summary>
        /// Writes the slider value, cast to int, to the zone's SeasonAdjust, and rescales the shown
        /// run times with doubles before truncating: 25 at 90 gives 22.5 and shows 22.
        /// </summary>
        private void sZoneSeasonalAdjust_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                double season = 0.0;
                season = sZoneSeasonalAdjust.Value;
                // Raises tbZoneSeasonAdjust_TextChanged, which sets the slider to the value it
                // already has.
                tbZoneSeasonAdjust.Text = sZoneSeasonalAdjust.Value.ToString();
                // The zone's stored Runtimes are not changed here; only the boxes show the scaled
                // values.
                Globals.SelectedZone.SeasonAdjust = (int)sZoneSeasonalAdjust.Value;
                tbProARunTime.Text = ((int)(Globals.SelectedZone.Runtimes[0] * (season / 100.0))).ToString();
                tbProBRunTime.Text = ((int)(Globals.SelectedZone.Runtimes[1] * (season / 100.0))).ToString();
                tbProCRunTime.Text = ((int)(Globals.SelectedZone.Runtimes[2] * (season / 100.0))).ToString();
                m_cal.showZoneRectangles();

                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Whole numbers below 10 are not applied. Typing 5 on the way to 50 leaves the slider
        /// unchanged until 50. Text that is not a number is replaced by the slider's value.
        /// </summary>
        private void tbZoneSeasonAdjust_TextChanged(object sender, TextChangedEventArgs e)
        {
            int intTextBoxString = 0;
            try
            {
                if (int.TryParse(tbZoneSeasonAdjust.Text, out intTextBoxString))
                {
                    if(intTextBoxString>=10)
                        sZoneSeasonalAdjust.Value = intTextBoxString;
                }
                else
                {
                    tbZoneSeasonAdjust.Text = sZoneSeasonalAdjust.Value.ToString();
                }
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// The scroll bar acts as a spinner. A value below 0.5 raises the run time, anything else
        /// lowers it, and the value is then reset to 0.5 for the next click. A raise passes through
        /// setRuntime's overlap limit.
        /// </summary>
        private void sbProARuntime_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                if (sbProARuntime.Value < 0.5)
                    ProARuntime++;
                else
                    ProARuntime--;
                sbProARuntime.Value = 0.5;
                // Stored Runtimes change only at 100% seasonal adjust. At any other adjust the box
                // shows a scaled value, and only the box and the zone subscription change.
                if (Globals.SelectedZone.SeasonAdjust == 100)
                {
                    Globals.SelectedZone.Runtimes[0] = ProARuntime;
                }
                m_cal.showZoneRectangles();

                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Program B's spinner, identical to program A's apart from index 1.
        /// </summary>
        private void sbProBRuntime_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                if (sbProBRuntime.Value < 0.5)
                    ProBRuntime++;
                else
                    ProBRuntime--;
                sbProBRuntime.Value = 0.5;
                if (Globals.SelectedZone.SeasonAdjust == 100)
                {
                    Globals.SelectedZone.Runtimes[1] = ProBRuntime;
                }
                m_cal.showZoneRectangles();

                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Program C's spinner, identical to program A's apart from index 2.
        /// </summary>
        private void sbProCRuntime_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                if (sbProCRuntime.Value < 0.5)
                    ProCRuntime++;
                else
                    ProCRuntime--;
                sbProCRuntime.Value = 0.5;
                if (Globals.SelectedZone.SeasonAdjust == 100)
                {
                    Globals.SelectedZone.Runtimes[2] = ProCRuntime;
                }
                m_cal.showZoneRectangles();
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        #endregion

        #region Weather

        /// <summary>
        /// if more than one location, show a dialog window to select 
        /// one and redo the search for the correct one specified
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        private void weather_MultipleLocationsFound(object sender, MultipleLocationsFoundEventArgs e)
        {
            try
            {
                // The progress bar is hidden while the user chooses a location.
                pbForecastProgress.Visibility = Visibility.Hidden;
                Welnedor.Dialogs.MultipleWeatherLocations mwl
                    = new Welnedor.Dialogs.MultipleWeatherLocations(e.LocationToIdDict.Keys.ToArray());
                // The choice dialog is owned by the application's main window.
                mwl.Owner = System.Windows.Application.Current.MainWindow;
                bool? res = mwl.ShowDialog();
                // Any result other than true ends the search with no further request.
                if (res == true)
                {
                    tbZipCode.Text = mwl.SelectedLocation;
                    // Reuses the sender so the handlers attached in btnGetForecast_Click receive
                    // the result; a new retriever would have none attached.
                    WeatherRetriever _weather
                        = sender as WeatherRetriever ?? new WeatherRetriever();
                    // Requests weather directly by the identifier stored for the chosen location
                    // name.
                    _weather.GetDirectWeatherAsync(e.LocationToIdDict[mwl.SelectedLocation]);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// stores the retrieved weather for the current site
        /// and shows a summary of it
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        private void weather_WeatherLoadedAsync(object sender, WeatherCompletedAsyncEventArgs e)
        {
            List<string[]> zipCodeList = new List<string[]>();
            try
            {
                pbForecastProgress.Visibility = Visibility.Hidden;
                // The location string returned by the service becomes the site's location name.
                string s = e.UniqueLocationString; // zipcode
                Globals.CurrentSite.LocationName = s;
                tbAvgTemp.Text = e.Result.AverageTemperature.ToString();
                Globals.CurrentSite.Temperature = e.Result.AverageTemperature;
                Globals.CurrentSite.Humidity = e.Result.AverageHumidity;
                Globals.CurrentSite.Wind = e.Result.AverageWindSpeed;
                // Daily ET from the result is stored on the site.
                Globals.CurrentSite.DailyET = e.Result.ET;
                // Looks the location name up in the bundled zip code table.
                zipCodeList = getLatLon(Globals.CurrentSite.LocationName);
                if (zipCodeList.Count > 0)
                {
                    // Columns 3 and 4 are parsed with the invariant culture, so a decimal point
                    // reads correctly in every locale.
                    Globals.CurrentSite.Latitude = Double.Parse(zipCodeList[0][3], CultureInfo.InvariantCulture);
                    Globals.CurrentSite.Longitude = Double.Parse(zipCodeList[0][4], CultureInfo.InvariantCulture);
                }
                else {
                    // No match stores these fixed coordinates instead.
                    Globals.CurrentSite.Latitude = 39.0;
                    Globals.CurrentSite.Longitude = 98.0;
                }
                Globals.CurrentSite.LastUpdate = DateTime.Now;

                // Selects the humidity and wind entries from the new averages.
                setWeatherBoxes();

                StringBuilder sb = new StringBuilder("Average four day forecast for ");
                sb.Append(Globals.CurrentSite.LocationName);
                sb.AppendLine(" ");
                sb.Append("Retrieved on: ");
                sb.Append(Globals.CurrentSite.LastUpdate.ToString());
                sb.AppendLine(" ");
                sb.AppendLine(" ");

                sb.Append("Temperature: ");
                sb.Append(Globals.CurrentSite.Temperature);
                sb.AppendLine("˚ F");
                sb.Append("Humidity: ");
                sb.Append(Globals.CurrentSite.Humidity);
                sb.AppendLine(" %");
                sb.Append("Wind Speed: ");
                sb.Append(Globals.CurrentSite.Wind);
                sb.AppendLine(" MPH");
                sb.AppendLine();
                tbWeatherInformation.Text = sb.ToString();
                // Setting the text runs tbZipCode_TextChanged, which trims it to a prefix that
                // parses as an int.
                tbZipCode.Text = Globals.CurrentSite.LocationName;
                Globals.MainWindow.IsSiteModified = true;
                // Only "Time Pod" sites rerun the advisor here. Elevation is fetched by the next
                // handler and arrives asynchronously, so this run uses the altitude stored before
                // this update.
                if (Globals.CurrentSite.UsbPod == "Time Pod")
                {
                    RunAdvisorCalculation();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Scans the embedded CSV for the first line whose first column equals zip exactly, then
        /// drops the first and last character of columns 3 and 4, so a five-character field keeps
        /// its middle three.
        /// </summary>
        private List<string[]> getLatLon(string zip)
        {
            string[] data = null;
            List<string[]> zipCodeList = new List<string[]>();
            try
            {
                // Reads the resource from the application package, not from disk.
                TextReader tr = new StreamReader(Application.GetResourceStream(new Uri(@"Resources/zipcode.csv", UriKind.Relative)).Stream);

                string currentLine;
                while ((currentLine = tr.ReadLine()) != null)
                {
                    // Splits on every comma, with no handling of quoted fields.
                    data = currentLine.Split(',');

                    // The first column must be the exact code; the search stops at the first
                    // matching line.
                    if (data[0] == zip)
                    {
                        zipCodeList.Add(data);
                        break;
                    }
                }
                tr.Close();
                // With no match, indexing the empty list throws, and the catch returns the empty
                // list; the caller then uses fixed coordinates.
                string s = zipCodeList[0][3];
                int len = s.Length;
                zipCodeList[0][3] = s.Substring(1, len - 2);
                s = zipCodeList[0][4];
                len = s.Length;
                zipCodeList[0][4] = s.Substring(1, len - 2);
            }
            catch { }

            return zipCodeList;
        }

        /// <summary>
        /// Only the first failure after a request shows a message. NotConnectedToInternet and
        /// InvalidSearchText each show their own text, and any other reason throws
        /// ArgumentException naming it.
        /// </summary>
        private void weather_WeatherLoadFailed(object sender, WeatherLoadFailedEventArgs e)
        {
            pbForecastProgress.Visibility = Visibility.Hidden;
            if (ShowErrorMessage)
            {
                switch (e.FailureReason)
                {
                    case WeatherLoadFailureReason.NotConnectedToInternet:
                        ShowErrorMessage = false;
                        ValnetraMessage.ShowError("You must be connected to the internet to retrieve weather information.");
                        break;
                    case WeatherLoadFailureReason.InvalidSearchText:
                        ShowErrorMessage = false;
                        ValnetraMessage.ShowError("The search value \"" + tbZipCode.Text + "\" is invalid.");
                        break;
                    default:
                        throw new ArgumentException("The enum value \"" + e.FailureReason + "\" is unaccounted for.");
                }
            }
        }
        #endregion

        #region Advisor
        /// <summary>
        /// Zone combos are checked before weather combos, so at most one of those messages appears.
        /// A missing selected zone replaces either one. Any text left in the output means invalid.
        /// </summary>
        private bool IsValuesAllValid()
        {
            bool valid = true;
            // The output is cleared first because its text decides the result below.
            tbAdvisorOutput.Text = "";

            if (cbExposure.SelectedIndex == -1 || cbSprinkler.SelectedIndex == -1 ||
                cbPlant.SelectedIndex == -1 || cbSlope.SelectedIndex == -1 ||
                cbSoil.SelectedIndex == -1)
            {
                tbAdvisorOutput.Text += "Please complete zone information.";
            }
            else if (cbHumidity.SelectedIndex == -1 || cbWind.SelectedIndex == -1)
            {
                tbAdvisorOutput.Text += "Please complete weather information.";
            }

            if (Globals.SelectedZone == null)
            {
                tbAdvisorOutput.Text = "Please select a zone.";
            }

            if (tbAdvisorOutput.Text != "")
            {
                valid = false;
            }

            return valid;
        }
        #endregion

        #region Weather
        private void tbAvgTemp_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                int s = 0;
                // Only whole numbers below 212 are accepted into the site.
                if (int.TryParse(tbAvgTemp.Text, out s) && s < 212)
                {
                    // An entry of 200 moves the scroll bar to 0, while 200 is still stored as the
                    // temperature.
                    if (s == 200)
                    {
                        sbTemperatureScroll.Value = 0;
                    }
                    else
                        sbTemperatureScroll.Value = s;
                    Globals.CurrentSite.Temperature = s;

                }
                else
                {
                    // Anything else restores the scroll bar's value and selects it, which raises
                    // this handler again with that value.
                    tbAvgTemp.Text = sbTemperatureScroll.Value.ToString();
                    tbAvgTemp.SelectAll();
                }
                // Set even when the text was rejected.
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Steps the text one degree toward the opposite side of the scroll bar's move. For
        /// example, a move from 70 to 69 makes the text 71. The text handler then sets the scroll
        /// bar to 71, and the re-entered call finds them equal and stops.
        /// </summary>
        private void sbTemperatureScroll_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if ((int)sbTemperatureScroll.Value > int.Parse(tbAvgTemp.Text))
                {
                    tbAvgTemp.Text = (int.Parse(tbAvgTemp.Text) - 1).ToString();
                    Globals.CurrentSite.Temperature = int.Parse(tbAvgTemp.Text);
                }
                else if ((int)sbTemperatureScroll.Value != int.Parse(tbAvgTemp.Text))
                {
                    tbAvgTemp.Text = (int.Parse(tbAvgTemp.Text) + 1).ToString();
                    Globals.CurrentSite.Temperature = int.Parse(tbAvgTemp.Text);
                }
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Stores one value per entry, each inside the band setWeatherBoxes maps back to that
        /// entry: 61 gives 0, 45 gives 1 and 14 gives 2. No selection stores 0, which
        /// setWeatherBoxes shows as the third entry.
        /// </summary>
        private void cbHumidity_DropDownClosed(object sender, EventArgs e)
        {
            switch (cbHumidity.SelectedIndex)
            {
                case 0:
                    Globals.CurrentSite.Humidity = 61;
                    break;
                case 1:
                    Globals.CurrentSite.Humidity = 45;
                    break;
                case 2:
                    Globals.CurrentSite.Humidity = 14;
                    break;
                default:
                    Globals.CurrentSite.Humidity = 0;
                    break;
            }
        }

        /// <summary>
        /// 11, 7, 3 and 0 each fall in the wind band setWeatherBoxes maps back to entries 0 to 3;
        /// no selection also stores 0.
        /// </summary>
        private void cbWind_DropDownClosed(object sender, EventArgs e)
        {
            switch (cbWind.SelectedIndex)
            {
                case 0:
                    Globals.CurrentSite.Wind = 11;
                    break;
                case 1:
                    Globals.CurrentSite.Wind = 7;
                    break;
                case 2:
                    Globals.CurrentSite.Wind = 3;
                    break;
                case 3:
                    Globals.CurrentSite.Wind = 0;
                    break;
                default:
                    Globals.CurrentSite.Wind = 0;
                    break;
            }
        }

        private void tbZipCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Raising Click runs btnGetForecast_Click, as a mouse click would.
                btnGetForecast.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void tbZipCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            int s = 0;
            // If the text does not parse, the last character is dropped. Setting Text raises this
            // handler again, so trimming repeats until the text parses or is empty; "8a" becomes
            // "8".
            if (!int.TryParse(tbZipCode.Text, out s))
            {
                if (tbZipCode.Text.Length > 0)
                {
                    tbZipCode.Text = tbZipCode.Text.Substring(0, tbZipCode.Text.Length - 1);
                }
                tbZipCode.SelectAll();
            }
        }

        #endregion
        #region Calendar and Program Restrictions

        /// <summary>
        /// Lists the days whose bit is clear in the restriction mask, each followed by ", ". For
        /// example, a mask of 0x41, Sunday and Saturday, gives "Mon, Tue, Wed, Thu, Fri, ".
        /// </summary>
        private string showRestrictionDays()
        {
            string sSchedule = "";
            int restrictionDays = (int)Globals.CurrentSite.Restrictions.ScheduleDays;
            // Sunday is bit 0x01 through Saturday at 0x40, in the same order as the day boxes in
            // setRestrictionDays.
            int[] dayCalArray = new int[] { 0x01, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40 };

            for (int i = 0; i < dayCalArray.Length; ++i)
            {
                switch (i)
                {
                    case 0:
                        if ((restrictionDays & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Sun, ";
                        }
                        break;
                    case 1:
                        if ((restrictionDays & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Mon, ";
                        }
                        break;
                    case 2:
                        if ((restrictionDays & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Tue, ";
                        }
                        break;
                    case 3:
                        if ((restrictionDays & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Wed, ";
                        }
                        break;
                    case 4:
                        if ((restrictionDays & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Thu, ";
                        }
                        break;
                    case 5:
                        if ((restrictionDays & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Fri, ";
                        }
                        break;
                    case 6:
                        if ((restrictionDays & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Sat, ";
                        }
                        break;
                }
            }
            return sSchedule;
        }

        
        /// <summary>
        /// Passes each day its masked bit. For example, a mask of 0x0A checks Monday and Wednesday
        /// and clears the rest.
        /// </summary>
        public void setRestrictionCalDays()
        {
            int restrictionDays;
            int[] dayCalArray = new int[] { 0x01, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40 };

            restrictionDays = (int)Globals.CurrentSite.Restrictions.ScheduleDays;
            for (int i = 0;i<dayCalArray.Length;++i)
                setRestrictionDays(i,(restrictionDays & dayCalArray[i]));
            
        }


        /// <summary>
        /// Guarded by the -1 check, -1 writes no schedule type but still shows or hides the day
        /// controls. Entry 1 shows the day boxes and labels; any other entry hides boxes, labels
        /// and images.
        /// </summary>
        private void cbRestrictions_SelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            //Ignore initial
            if(cbRestrictions.SelectedIndex!=-1)
                Globals.CurrentSite.Restrictions.ScheduleType = NewSiteDialog.setExclusionType(cbRestrictions.SelectedIndex);

            // Entry 1 is Watering Days, as getRestrictionIndex maps it.
            if (cbRestrictions.SelectedIndex == 1)
            {
                cbRestrictionSun.Visibility = Visibility.Visible;
                cbRestrictionMon.Visibility = Visibility.Visible;
                cbRestrictionTue.Visibility = Visibility.Visible;
                cbRestrictionWed.Visibility = Visibility.Visible;
                cbRestrictionThu.Visibility = Visibility.Visible;
                cbRestrictionFri.Visibility = Visibility.Visible;
                cbRestrictionSat.Visibility = Visibility.Visible;

                lblRestrictionSun.Visibility = Visibility.Visible;
                lblRestrictionMon.Visibility = Visibility.Visible;
                lblRestrictionTue.Visibility = Visibility.Visible;
                lblRestrictionWed.Visibility = Visibility.Visible;
                lblRestrictionThu.Visibility = Visibility.Visible;
                lblRestrictionFri.Visibility = Visibility.Visible;
                lblRestrictionSat.Visibility = Visibility.Visible;
                
                // Refreshes the boxes and images from the stored mask after they become visible.
                setRestrictionCalDays();
            }
            else
            {
                // Start hidding
                cbRestrictionSun.Visibility = Visibility.Hidden;
                cbRestrictionMon.Visibility = Visibility.Hidden;
                cbRestrictionTue.Visibility = Visibility.Hidden;
                cbRestrictionWed.Visibility = Visibility.Hidden;
                cbRestrictionThu.Visibility = Visibility.Hidden;
                cbRestrictionFri.Visibility = Visibility.Hidden;
                cbRestrictionSat.Visibility = Visibility.Hidden;

                // Start hiding label off state
                lblRestrictionSun.Visibility = Visibility.Hidden;
                lblRestrictionMon.Visibility = Visibility.Hidden;
                lblRestrictionTue.Visibility = Visibility.Hidden;
                lblRestrictionWed.Visibility = Visibility.Hidden;
                lblRestrictionThu.Visibility = Visibility.Hidden;
                lblRestrictionFri.Visibility = Visibility.Hidden;
                lblRestrictionSat.Visibility = Visibility.Hidden;
                
                // Start hiding off state
                imgRestrictionSun.Visibility = Visibility.Hidden;
                imgRestrictionMon.Visibility = Visibility.Hidden;
                imgRestrictionTue.Visibility = Visibility.Hidden;
                imgRestrictionWed.Visibility = Visibility.Hidden;
                imgRestrictionThu.Visibility = Visibility.Hidden;
                imgRestrictionFri.Visibility = Visibility.Hidden;
                imgRestrictionSat.Visibility = Visibility.Hidden;
            }
            // Set even for selections made while a site is loading; ShowLoadedSite clears it
            // afterwards.
            Globals.MainWindow.IsSiteModified = true;
        }

        /// <summary>
        /// Adds or removes Sunday in the restriction mask, shows or hides its image, and redraws
        /// the calendar.
        /// </summary>
        private void cbRestrictionSun_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbRestrictionSun.IsChecked.Value)
                {
                    Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Sunday);
                    imgRestrictionSun.Visibility = Visibility.Visible;
                }
                else
                {
                    Globals.CurrentSite.Restrictions.RemoveScheduleDay(ScheduledDays.Sunday);
                    imgRestrictionSun.Visibility = Visibility.Hidden;
                }
                m_cal.showZoneRectangles();
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Monday's version of the Sunday handler.
        /// </summary>
        private void cbRestrictionMon_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbRestrictionMon.IsChecked.Value)
                {
                    Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Monday);
                    imgRestrictionMon.Visibility = Visibility.Visible;
                }
                else
                {
                    Globals.CurrentSite.Restrictions.RemoveScheduleDay(ScheduledDays.Monday);
                    imgRestrictionMon.Visibility = Visibility.Hidden;
                }
                m_cal.showZoneRectangles();
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Tuesday's version of the Sunday handler.
        /// </summary>
        private void cbRestrictionTue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbRestrictionTue.IsChecked.Value)
                {
                    Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Tuesday);
                    imgRestrictionTue.Visibility = Visibility.Visible;
                }
                else
                {
                    Globals.CurrentSite.Restrictions.RemoveScheduleDay(ScheduledDays.Tuesday);
                    imgRestrictionTue.Visibility = Visibility.Hidden;
                }
                m_cal.showZoneRectangles();
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Wednesday's version of the Sunday handler.
        /// </summary>
        private void cbRestrictionWed_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbRestrictionWed.IsChecked.Value)
                {
                    Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Wednesday);
                    imgRestrictionWed.Visibility = Visibility.Visible;
                }
                else
                {
                    Globals.CurrentSite.Restrictions.RemoveScheduleDay(ScheduledDays.Wednesday);
                    imgRestrictionWed.Visibility = Visibility.Hidden;
                }
                m_cal.showZoneRectangles();
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Thursday's version of the Sunday handler.
        /// </summary>
        private void cbRestrictionThu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbRestrictionThu.IsChecked.Value)
                {
                    Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Thursday);
                    imgRestrictionThu.Visibility = Visibility.Visible;
                }
                else
                {
                    Globals.CurrentSite.Restrictions.RemoveScheduleDay(ScheduledDays.Thursday);
                    imgRestrictionThu.Visibility = Visibility.Hidden;
                }
                m_cal.showZoneRectangles();
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Friday's version of the Sunday handler.
        /// </summary>
        private void cbRestrictionFri_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbRestrictionFri.IsChecked.Value)
                {
                    Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Friday);
                    imgRestrictionFri.Visibility = Visibility.Visible;
                }
                else
                {
                    Globals.CurrentSite.Restrictions.RemoveScheduleDay(ScheduledDays.Friday);
                    imgRestrictionFri.Visibility = Visibility.Hidden;
                }
                m_cal.showZoneRectangles();
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        /// <summary>
        /// Saturday's version of the Sunday handler.
        /// </summary>
        private void cbRestrictionSat_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbRestrictionSat.IsChecked.Value)
                {
                    Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Saturday);
                    imgRestrictionSat.Visibility = Visibility.Visible;
                }
                else
                {
                    Globals.CurrentSite.Restrictions.RemoveScheduleDay(ScheduledDays.Saturday);
                    imgRestrictionSat.Visibility = Visibility.Hidden;
                }
                m_cal.showZoneRectangles();
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        private void imgRestrictionSun_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Raising Click directly does not toggle the box, so it is unchecked first; the Click
            // handler then removes Sunday and hides this image.
            cbRestrictionSun.IsChecked = false;
            cbRestrictionSun.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionMon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking Monday's image removes the day through its box's Click handler.
            cbRestrictionMon.IsChecked = false;
            cbRestrictionMon.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionTue_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking Tuesday's image removes the day through its box's Click handler.
            cbRestrictionTue.IsChecked = false;
            cbRestrictionTue.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionWed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking Wednesday's image removes the day through its box's Click handler.
            cbRestrictionWed.IsChecked = false;
            cbRestrictionWed.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionThu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking Thursday's image removes the day through its box's Click handler.
            cbRestrictionThu.IsChecked = false;
            cbRestrictionThu.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionFri_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking Friday's image removes the day through its box's Click handler.
            cbRestrictionFri.IsChecked = false;
            cbRestrictionFri.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionSat_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking Saturday's image removes the day through its box's Click handler.
            cbRestrictionSat.IsChecked = false;
            cbRestrictionSat.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion
    }
}
