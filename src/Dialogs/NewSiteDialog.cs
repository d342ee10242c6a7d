/*
 * Collects the settings for a new site in a modal dialog and, when OK is pressed, writes them
 * straight into Globals.CurrentSite, controls on Globals.MainWindow and Preferences.Current. The
 * constructor fills the combos, loads the default start time from preferences and wires the button
 * and time handlers. The TextChanged handlers keep the hour, minute and zip boxes to numeric
 * values as the user types. btnOk_Click checks the name against the files in the application
 * directory and checks for empty fields, then copies the values over in order and sets
 * DialogResult to true. The day-exclusion combo decides whether the weekday checkboxes and their
 * no-watering images are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Welnedor.Tools;
using Welnedor.Messaging;
using Welnedor.DataStructures;
using System.IO;

namespace Welnedor.Dialogs
{
    /// <summary>
    /// Interaction logic for NewSiteDialog.xaml
    /// </summary>
    public partial class NewSiteDialog : Window
    {
        /// <summary>
        /// Last hour the hour handler accepted; an invalid entry is replaced with it. It starts at
        /// 0, not at the preference value, so an invalid first edit reverts to 0.
        /// </summary>
        private int prevDefaultHr;
        /// <summary>
        /// Last minute the minute handler accepted, used the same way; it also starts at 0.
        /// </summary>
        private int prevDefaultMin;
        /// <summary>
        /// Start time in minutes after midnight, recomputed by both time handlers and capped at 719
        /// (11:59); hour 12 counts as 0.
        /// </summary>
        private int NewDefaultStart;

        public string SiteName { get { return txtSiteName.Text; } }
        /// <summary>
        /// Parses the zone combo's selected value as a byte, so it throws if nothing is selected or
        /// the text is not a number from 0 to 255. Here it is read only inside btnOk_Click's try
        /// block, so a failure shows an error instead of closing the dialog.
        /// </summary>
        public byte ResultingZoneNumbers { get { return byte.Parse(cbZones.SelectedValue.ToString()); } }
        #region Constructors

        public NewSiteDialog()
        {
            InitializeComponent();

            // Set default focus to the edit field
            txtSiteName.Focus();
            txtSiteName.SelectAll();

            // Set up the basic appearance
            WindowTools.ApplyDefaultDialogTheme(this);

            // Attach list handlers
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnOk.Click += new RoutedEventHandler(btnOk_Click);

            // Initialize the combos
            ItemsControlTools.AddItems(cbZones, new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12" });
            // Index 7 selects the eighth entry of the list above, "8".
            cbZones.SelectedIndex = 7;
            ItemsControlTools.AddItems(cbMVPump, new string[] { "Yes", "No" });
            // Index 0 is "Yes", and btnOk_Click maps SelectedIndex 0 to MVPump true, so the item
            // order must stay Yes, No.
            cbMVPump.SelectedIndex = 0;
            rbMoistureSensor.IsChecked = true;

            // The order of these entries must match setExclusions and setExclusionType: 0 no
            // exclusions, 1 watering days, 2 odd, 3 even. The index is also copied unchanged to
            // the main window's cbRestrictions.
            ItemsControlTools.AddItems(cbDayExclusion, new string[] { "No Exclusions", "Watering Days", "Odd", "Even" });
            cbDayExclusion.SelectedIndex = 0;

            // Initialize the time picker
            tbDefaultHr.Text = (Preferences.Current.DefaultStartTime / 60).ToString("00");
            tbDefaultMin.Text = (Preferences.Current.DefaultStartTime % 60).ToString("00");
            tbDefaultHr.TextChanged += tbDefaultHr_TextChanged;
            tbDefaultMin.TextChanged += tbDefaultMin_TextChanged;
            tbDefaultHr.GotFocus += new RoutedEventHandler(tbDefaultHr_GotFocus);
            tbDefaultMin.GotFocus += new RoutedEventHandler(tbDefaultMin_GotFocus);
            lblZones.ToolTip = "A zone or station is a group of sprinklers controller by a single valve. Enter the number of zones to be included in the watering program.";
            lblRestrictionDays.ToolTip = "Scheduling Advisor will not water on days selected";

        }
        #endregion

        // sets the restriction and whether to display the days in the calendar or not
        private void setExclusions(int index)
        {
            // Only index 1 (Watering Days) shows the weekday checkboxes. Every case, including
            // out-of-range indices such as -1, hides tbInterval.
            switch (index)
            {
                case 0:
                    setExWateringDays(false);
                    tbInterval.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    setExWateringDays(true);
                    tbInterval.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    setExWateringDays(false);
                    tbInterval.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    setExWateringDays(false);
                    tbInterval.Visibility = Visibility.Hidden;
                    break;
                default:
                    setExWateringDays(false);
                    tbInterval.Visibility = Visibility.Hidden;
                    break;

            }
        }
        // toggles the display of the days in the calendar used when user does not use a selection other than watering on selected days
        private void setExWateringDays(bool wateringDays)
        {
            // Showing restores the labels and checkboxes only. The no-watering images hidden in
            // the else branch come back only through the per-day Checked handlers.
            if (wateringDays)
            {
                lblSun.Visibility = Visibility.Visible;
                lblMon.Visibility = Visibility.Visible;
                lblTue.Visibility = Visibility.Visible;
                lblWed.Visibility = Visibility.Visible;
                lblThu.Visibility = Visibility.Visible;
                lblFri.Visibility = Visibility.Visible;
                lblSat.Visibility = Visibility.Visible;
                cbSun.Visibility = Visibility.Visible;
                cbMon.Visibility = Visibility.Visible;
                cbTue.Visibility = Visibility.Visible;
                cbWed.Visibility = Visibility.Visible;
                cbThu.Visibility = Visibility.Visible;
                cbFri.Visibility = Visibility.Visible;
                cbSat.Visibility = Visibility.Visible;
            }
            else
            {
                lblSun.Visibility = Visibility.Hidden;
                lblMon.Visibility = Visibility.Hidden;
                lblTue.Visibility = Visibility.Hidden;
                lblWed.Visibility = Visibility.Hidden;
                lblThu.Visibility = Visibility.Hidden;
                lblFri.Visibility = Visibility.Hidden;
                lblSat.Visibility = Visibility.Hidden;
                cbSun.Visibility = Visibility.Hidden;
                cbMon.Visibility = Visibility.Hidden;
                cbTue.Visibility = Visibility.Hidden;
                cbWed.Visibility = Visibility.Hidden;
                cbThu.Visibility = Visibility.Hidden;
                cbFri.Visibility = Visibility.Hidden;
                cbSat.Visibility = Visibility.Hidden;
                imgNoWateringSun.Visibility = Visibility.Hidden;
                imgNoWateringMon.Visibility = Visibility.Hidden;
                imgNoWateringTue.Visibility = Visibility.Hidden;
                imgNoWateringWed.Visibility = Visibility.Hidden;
                imgNoWateringThu.Visibility = Visibility.Hidden;
                imgNoWateringFri.Visibility = Visibility.Hidden;
                imgNoWateringSat.Visibility = Visibility.Hidden;
            }
        }


        #region Event Handlers

        /// <summary>
        /// A failed check returns without setting DialogResult, so the dialog stays open. Any
        /// exception, e.g. from int.Parse on non-numeric time text or from ResultingZoneNumbers, is
        /// caught and shown. Assignments to the globals made before it stay in place.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // Prevent duplicate site names -- not giving users the option to break the pc on their own
                string[] files = Directory.GetFiles(Globals.ApplicationDirectory);
                foreach (string path in files)
                {
                    string fileName = System.IO.Path.GetFileNameWithoutExtension(path);
                    // The extension is dropped before comparing, so "Home.xml" matches a site named
                    // "Home". File names ignore case, so "home" would overwrite it and matches too.
                    if (string.Equals(fileName, txtSiteName.Text, StringComparison.OrdinalIgnoreCase))
                    {
                        ValnetraMessage.ShowError("Site name already exist. Please choose a differnt name");
                        return;
                    }
                } // End check for same name
                if (txtSiteName.Text == string.Empty)
                {
                    ValnetraMessage.ShowError("Please enter a name for this site.");
                    return;
                }
                if (string.IsNullOrEmpty(txtZipCode.Text))
                {
                    ValnetraMessage.ShowError("Please enter a zip code.");
                    return;
                }
                if (string.IsNullOrEmpty(tbDefaultHr.Text))
                {
                    ValnetraMessage.ShowError("Please enter a value for the hour.");
                    return;
                }
                if (string.IsNullOrEmpty(tbDefaultMin.Text))
                {
                    ValnetraMessage.ShowError("Please enter a value for the minutes.");
                    return;
                }

                // Get user entries and set the site/main window data. Main Window dialog is used later to with btnSend_Click event
                Globals.CurrentSite.Name = txtSiteName.Text;
                Globals.MainWindow.NewNumberOfZones = ResultingZoneNumbers;
                Globals.MainWindow.tbZipCode.Text = txtZipCode.Text;
                Globals.CurrentSite.LocationName = txtZipCode.Text;
                Globals.CurrentSite.MVPump = cbMVPump.SelectedIndex == 0;
                // The start time is stored as minutes after midnight, with hour 12 counted as 0 as
                // the hour handler does. For example, "06" and "30" give 6 * 60 + 30 = 390.
                Globals.CurrentSite.AdvisorStartTime = (int.Parse(tbDefaultHr.Text) % 12 * 60) + int.Parse(tbDefaultMin.Text);
                // Saving the same value to preferences makes the next dialog's time boxes start
                // from it.
                Preferences.Current.DefaultStartTime = (int.Parse(tbDefaultHr.Text) % 12 * 60) + int.Parse(tbDefaultMin.Text);
                // The combo index drives both the schedule type and the main window's restrictions
                // combo. For example, index 2 gives OddDays and selects entry 2 there.
                Globals.CurrentSite.Restrictions.ScheduleType = setExclusionType(cbDayExclusion.SelectedIndex);
                Globals.MainWindow.cbRestrictions.SelectedIndex = cbDayExclusion.SelectedIndex;
                // The checked weekdays are added before setRestrictionCalDays runs on the next
                // line, which happens only for Watering Days.
                setScheduleDays();
                if (Globals.MainWindow.cbRestrictions.SelectedIndex == 1) { Globals.MainWindow.setRestrictionCalDays(); }
                // Passes whether the moisture-sensor radio button is checked. IsChecked.Value
                // throws if IsChecked is null, and the catch below handles that.
                Globals.MainWindow.toggleSendButton(rbMoistureSensor.IsChecked.Value);
                // Setting DialogResult closes a dialog shown with ShowDialog and makes that call
                // return true.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                ValnetraMessage.ShowError("Failed creating the site." + Environment.NewLine + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Maps the exclusion combo index to a schedule type. Any index outside 0 to 3, such as -1
        /// when nothing is selected, falls back to Off. Being static, it reads no dialog state.
        /// </summary>
        internal static ScheduleTypes setExclusionType(int index)
        {
            ScheduleTypes timePeriod;
            switch (index)
            {
                case 0:
                    timePeriod = ScheduleTypes.Off;
                    break;
                case 1:
                    timePeriod = ScheduleTypes.WateringDays;
                    break;
                case 2:
                    timePeriod = ScheduleTypes.OddDays;
                    break;
                case 3:
                    timePeriod = ScheduleTypes.EvenDays;
                    break;
                default:
                    timePeriod = ScheduleTypes.Off;
                    break;

            }
            return timePeriod;
        }

        /// <summary>
        /// Each checked weekday box adds its day to the site's restrictions only when the selection
        /// is Watering Days (index 1). Unchecked boxes add nothing, and other indices add no days
        /// at all.
        /// </summary>
        private void setScheduleDays()
        {
            if (cbDayExclusion.SelectedIndex == 1)
            {
                if (cbSun.IsChecked.Value) { Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Sunday); }
                if (cbMon.IsChecked.Value) { Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Monday); }
                if (cbTue.IsChecked.Value) { Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Tuesday); }
                if (cbWed.IsChecked.Value) { Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Wednesday); }
                if (cbThu.IsChecked.Value) { Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Thursday); }
                if (cbFri.IsChecked.Value) { Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Friday); }
                if (cbSat.IsChecked.Value) { Globals.CurrentSite.Restrictions.AddScheduleDay(ScheduledDays.Saturday); }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog without writing the form's values. UsbPod, however, was already
            // written when a pod radio button was checked.
            DialogResult = false;
        }

        private void tbDefaultMin_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all on focus lets typed digits replace the two shown digits instead of
            // being added to them.
            tbDefaultMin.SelectAll();
        }

        private void tbDefaultHr_GotFocus(object sender, RoutedEventArgs e)
        {
            tbDefaultHr.SelectAll();
        }

        private void txtZipCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            int resultNum = 0;
            // Non-numeric text loses its last character, and that change raises TextChanged again.
            // The handler therefore keeps trimming until the text parses or is empty: typing
            // "9021a" leaves "9021". Text beyond int range, such as "9999999999", also fails and
            // is trimmed. Empty text fails TryParse but has nothing to trim.
            if (!Int32.TryParse(txtZipCode.Text, out resultNum))
            {
                if (txtZipCode.Text.Length > 0) { txtZipCode.Text = txtZipCode.Text.Substring(0, txtZipCode.Text.Length - 1); }
                txtZipCode.SelectAll();
            }
        }

        private void txtZipCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter raises the OK button's Click event, so btnOk_Click runs exactly as it does for
            // a mouse click.
            if (e.Key == Key.Enter) { btnOk.RaiseEvent(new RoutedEventArgs(Button.ClickEvent)); }
        }

        private void tbDefaultHr_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Both boxes are checked for null because each time handler reads the other box.
            if ((tbDefaultHr != null) && (tbDefaultMin != null))
            {
                int resultNum = 6;
                // Accepts hours 0 to 12, and 12 is stored as 0, so "12" and "30" give
                // NewDefaultStart 30. The minute text goes through int.Parse, so it must already
                // be numeric.
                if (Int32.TryParse(tbDefaultHr.Text, out resultNum) && (resultNum >= 0) && (resultNum <= 12))
                {
                    if (resultNum == 12) { resultNum = 0; tbDefaultHr.Text = "12"; }
                    NewDefaultStart = resultNum * 60 + int.Parse(tbDefaultMin.Text);
                    prevDefaultHr = resultNum;
                    // The cap 719 is 11 * 60 + 59. Setting the texts raises both time handlers
                    // again with the capped values.
                    if (NewDefaultStart > 719)
                    {
                        tbDefaultHr.Text = "11";
                        tbDefaultMin.Text = "59";
                        NewDefaultStart = 719;
                    }
                }
                else
                {
                    // Reverts to the last accepted hour, written without padding, e.g. 6 as "6".
                    // The new text raises this handler again and passes its check. SelectAll lets
                    // the next keystroke replace it.
                    tbDefaultHr.Text = prevDefaultHr.ToString();
                    tbDefaultHr.SelectAll();
                }
            }
        }

        private void tbDefaultMin_TextChanged(object sender, TextChangedEventArgs e)
        {
            if ((tbDefaultHr != null) && (tbDefaultMin != null))
            {
                int resultNum = 0;
                if (Int32.TryParse(tbDefaultMin.Text, out resultNum) && (resultNum >= 0) && (resultNum < 60))
                {
                    // Hour text "12" counts as 0 here, as in the hour handler, so "12" and "45"
                    // give 45. Any other hour text goes through int.Parse.
                    if (tbDefaultHr.Text == "12") { NewDefaultStart = resultNum; }
                    else { NewDefaultStart = (int.Parse(tbDefaultHr.Text) * 60) + resultNum; }
                    prevDefaultMin = resultNum;
                    if (NewDefaultStart > 719)
                    {
                        tbDefaultHr.Text = "11";
                        tbDefaultMin.Text = "59";
                        NewDefaultStart = 719;
                    }
                }
                else
                {
                    // Reverts to the last accepted minute, padded to two digits, e.g. 5 as "05".
                    tbDefaultMin.Text = prevDefaultMin.ToString("00");
                    tbDefaultMin.SelectAll();
                }
            }
        }


        private void cbDayExclusion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            setExclusions(cbDayExclusion.SelectedIndex);
        }

        // toggles the display of the Red circle with a line through it (signifiying no watering) when on a selected day
        private void cbSun_Checked(object sender, RoutedEventArgs e)
        {
            // The image is shown over the checked day; clicking it runs the matching
            // MouseLeftButtonDown handler below.
            imgNoWateringSun.Visibility = Visibility.Visible;
        }

        //toging the display of the Red circle with a line through it (signifiying no watering) and removing checkbox from selected calendar days
        private void imgNoWateringSun_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Unchecking before hiding keeps the checkbox and the image in step, so
            // setScheduleDays no longer adds this day.
            cbSun.IsChecked = false;
            imgNoWateringSun.Visibility = Visibility.Hidden;
        }
        private void imgNoWateringMon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbMon.IsChecked = false;
            imgNoWateringMon.Visibility = Visibility.Hidden;
        }
        private void imgNoWateringTue_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbTue.IsChecked = false;
            imgNoWateringTue.Visibility = Visibility.Hidden;
        }
        private void imgNoWateringWed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbWed.IsChecked = false;
            imgNoWateringWed.Visibility = Visibility.Hidden;
        }
        private void imgNoWateringThu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbThu.IsChecked = false;
            imgNoWateringThu.Visibility = Visibility.Hidden;
        }
        private void imgNoWateringFri_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        { 
            cbFri.IsChecked = false;
            imgNoWateringFri.Visibility = Visibility.Hidden;
        }
        private void imgNoWateringSat_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbSat.IsChecked = false;
            imgNoWateringSat.Visibility = Visibility.Hidden;
        }

        // shows the no-watering image when the checkbox is checked
        private void cbMon_Checked(object sender, RoutedEventArgs e)
        {
            imgNoWateringMon.Visibility = Visibility.Visible;
        }

        private void cbTue_Checked(object sender, RoutedEventArgs e)
        {
            imgNoWateringTue.Visibility = Visibility.Visible;
        }

        private void cbWed_Checked(object sender, RoutedEventArgs e)
        {
            imgNoWateringWed.Visibility = Visibility.Visible;
        }

        private void cbThu_Checked(object sender, RoutedEventArgs e)
        {
            imgNoWateringThu.Visibility = Visibility.Visible;
        }

        private void cbFri_Checked(object sender, RoutedEventArgs e)
        {
            imgNoWateringFri.Visibility = Visibility.Visible;
        }

        private void cbSat_Checked(object sender, RoutedEventArgs e)
        {
            imgNoWateringSat.Visibility = Visibility.Visible;
        }

        private void rbMoistureSensor_Checked(object sender, RoutedEventArgs e)
        {
            // UsbPod takes the radio button's displayed content text. It is written as soon as a
            // button is checked, not when OK is pressed.
            Globals.CurrentSite.UsbPod = this.rbMoistureSensor.Content.ToString();
        }

        private void rbSmartPod_Checked(object sender, RoutedEventArgs e)
        {
            Globals.CurrentSite.UsbPod = this.rbSmartPod.Content.ToString();
        }

        private void rbTimePod_Checked(object sender, RoutedEventArgs e)
        {
            Globals.CurrentSite.UsbPod = this.rbTimePod.Content.ToString();
        }

        #endregion
    }
}
