/*
 * Edits user preferences and a few settings of the current site in a modal dialog. The constructor
 * fills the controls from Preferences.Current and Globals.CurrentSite. The auto-save flag and
 * default file path are bound straight to the preferences object, while the start time is parsed
 * by hand from two text boxes into NewDefaultStart. Pod choices and the browse button write into
 * the shared objects as the user acts, so btnOk_Click only validates and copies the remaining
 * values. The Closing handler then either saves the preferences or reloads them and restores the
 * pod, depending on the DialogResult that OK or Cancel set.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Welnedor.Messaging;
using Welnedor.Tools;
using Welnedor.Weather;
using Microsoft.Win32;

namespace Welnedor.Dialogs
{
    /// <summary>
    ///   Interaction logic for UserPreferences.xaml
    /// </summary>
    public partial class UserPreferences : Window
    {
        #region Fields (5) 

        /// <summary>
        /// Last accepted hour value, put back into the hour box when new text fails to parse.
        /// </summary>
        private int prevDefaultHr;
        /// <summary>
        /// Last accepted minute, put back as two digits when the minute text is invalid.
        /// </summary>
        private int prevDefaultMin;
        /// <summary>
        /// Start time in minutes after the 12 o'clock hour, capped at 719 by the text handlers; for
        /// example 3:30 gives 3 * 60 + 30 = 210 and 12:15 gives 15.
        /// </summary>
        private int NewDefaultStart;
        /// <summary>
        /// Pod held before the last pod combo box choice; btnOk_Click compares it with the current
        /// pod to tell whether the choice changed.
        /// </summary>
        private string prevUSB;
        // The site's pod when the dialog opened; the radio buttons change the site at once, so
        // Cancel puts this back.
        private string siteUsbPod = Globals.CurrentSite.UsbPod;

        #endregion Fields 

        #region Constructors (1) 

        public UserPreferences()
        {
            try
            {
                InitializeComponent();
                Closing += UserPreferences_Closing;
                btnCancel.Click += btnCancel_Click;
                btnOk.Click += btnOk_Click;
                btnDefaultFileBrowse.Click += btnDefaultFileBrowse_Click;
                WindowTools.ApplyDefaultDialogTheme(this);
                SetToolTips();
                SetDataBindings();
                // The TextChanged handlers are attached only after SetDataBindings has written the
                // initial hour and minute, so filling the boxes does not run their parsing.
                tbDefaultHr.TextChanged += tbDefaultHr_TextChanged;
                tbDefaultMin.TextChanged += tbDefaultMin_TextChanged;

                // set usb device
                SetUsbDevice(Globals.CurrentSite.UsbPod);

                // Index 0 is "Yes" and 1 is "No"; btnOk_Click reads index 0 back as true.
                string[] items = { "Yes", "No" };
                ItemsControlTools.AddItems(cbMVPump, items);

                // The flag's text is checked for "True", so a true value selects "Yes" and
                // anything else selects "No".
                cbMVPump.SelectedIndex = Globals.CurrentSite.MVPump.ToString().Contains("True") ? 0 : 1;
                
            }
            catch
            {
            }
        }

        private void SetToolTips()
        {
            // Setup the default file tooltip
            tbDefaultFile.ToolTip = "The file path of the site you want to load on application startup.";

            // Setup the ckAutoSaveWhenSend tooltip
            ckAutoSaveWhenSend.ToolTip = string.Format("If checked, the site will automatically save the site{0}without prompting when Send button is clicked.", Environment.NewLine);

            // Setup the btnDefaultFileBrowse tooltip message.
            btnDefaultFileBrowse.ToolTip = "Click here to browse for the default site.";

            // Setup the default start time and pod type tooltip messages.
            lblDefaultStart.ToolTip = "Sets the default start time for new schedules.";
            cbPodType.ToolTip = "A smart pod is a wireless pod that updates your timer. A time pod can only update the timer with the current schedule in it.";
        }

        /// <summary>
        /// Binds the auto-save flag and default file to Preferences.Current, then splits the stored
        /// start time into the hour and minute boxes.
        /// </summary>
        private void SetDataBindings()
        {
            try
            {
                // Set the AutoSaveWhenSend check box data binding.
                BindingTools.AddDataBinding("AutoSaveWhenSend", Preferences.Current, ToggleButton.IsCheckedProperty,
                    ckAutoSaveWhenSend);
                // Set the DefaultFileName binding.
                BindingTools.AddDataBinding("DefaultFileName", Preferences.Current, TextBox.TextProperty, tbDefaultFile);

                NewDefaultStart = Preferences.Current.DefaultStartTime;
                
                // Times under one hour show "12" as the hour, as on a 12-hour clock; for example
                // 45 shows 12:45.
                if(NewDefaultStart < 60)
                {
                   tbDefaultHr.Text = "12"; 
                }
                else
                {
                    tbDefaultHr.Text = (NewDefaultStart / 60).ToString();
                }
                // The remembered hour is the raw quotient, so 45 stores 0 even though the box
                // shows "12".
                prevDefaultHr = NewDefaultStart / 60;
                tbDefaultMin.Text = (NewDefaultStart % 60).ToString("00");
                prevDefaultMin = NewDefaultStart % 60;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks the radio button whose caption matches the stored pod name; an unknown or null
        /// name checks none of them.
        /// </summary>
        private void SetUsbDevice(string device)
        {
            switch(device)
            {
                case "Moisture Sensor":
                    rbMoistureSensor.IsChecked = true;
                    break;
                case "Smart Pod":
                    rbSmartPod.IsChecked = true;
                    break;
                case "Time Pod":
                    rbTimePod.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        #endregion Constructors 

        #region Event Handlers (10) 

        /// <summary>
        /// Validates in order: the default file must exist if one is given, must not be the
        /// preferences file, and the hour must not be zero. The first failure shows an error and
        /// keeps the dialog open; only after all three pass are the values copied out.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // see if the file exists
            if (!string.IsNullOrEmpty(tbDefaultFile.Text))
                if (!File.Exists(tbDefaultFile.Text))
                {
                    ValnetraMessage.ShowError(string.Format("The file \"{0}\" does not exist.", tbDefaultFile.Text));
                    return;
                }

            if (String.Equals(tbDefaultFile.Text, Preferences.PreferencesPath, StringComparison.OrdinalIgnoreCase))
            {
                ValnetraMessage.ShowError("You cannot set the settings file to be the default site.");
                return;
            }

            // The hour box accepts 0 while typing, but midnight must be entered as "12", so a zero
            // hour is refused here.
            if (tbDefaultHr.Text == "0" || tbDefaultHr.Text == "00")
            {
                Messaging.ValnetraMessage.ShowError("You cannot set the hours to " + tbDefaultHr.Text + ". \r\n\r\n If you would like the default time to be midnight then enter '12' for the hours place.");
                return;
            }
                

            // The same minute count goes both to the preferences and to the current site's advisor
            // start time.
            Preferences.Current.DefaultStartTime = NewDefaultStart;
            Globals.CurrentSite.AdvisorStartTime = NewDefaultStart;
            Globals.CurrentSite.MVPump = cbMVPump.SelectedIndex == 0; 
            // Close the dialog.
            DialogResult = true;
            // reset site switch
            Globals.MainWindow.IsSiteModified = true;
            // Refresh the send button
            Globals.MainWindow.toggleSendButton(rbMoistureSensor.IsChecked.Value);
            
            // prevUSB is set only by the pod combo box, so this compares against the pod held
            // before its last choice; a change to Smart Pod or Moisture Sensor runs getMaxET.
            if(prevUSB != Globals.CurrentSite.UsbPod)
            {
                if(Globals.CurrentSite.UsbPod == "Smart Pod" || Globals.CurrentSite.UsbPod == "Moisture Sensor")
                {
                    TeltetoET et = new TeltetoET();
                    et.getMaxET();
                }
            }
        }

        /// <summary>
        /// Setting DialogResult to false closes the dialog, and the Closing handler then reloads
        /// the stored settings.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Close the dialog.
            DialogResult = false;
        }

        /// <summary>
        /// The chosen file is written to Preferences.Current at once, so Cancel relies on the
        /// reload in Closing to undo it.
        /// </summary>
        private void btnDefaultFileBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Setup the file dialog.
            var dlg = new OpenFileDialog();
            dlg.InitialDirectory = Globals.ApplicationDirectory;
            dlg.Filter = "Xml document (*.xml)|*.xml";
            // Show the file browser dialog.
            bool? result = dlg.ShowDialog();
            // if we have a result.
            if (result == true)
            {
                // File paths ignore case, so the comparison does too.
                if (String.Equals(dlg.FileName, Preferences.PreferencesPath, StringComparison.OrdinalIgnoreCase))
                {
                    ValnetraMessage.ShowError("You cannot set the settings file to be the default site.");
                    return;
                }

                tbDefaultFile.Text = dlg.FileName;
                Preferences.Current.DefaultFileName = tbDefaultFile.Text;
            }
        }

        /// <summary>
        /// Cancelling reloads the stored settings, which discards edits that bindings or the browse
        /// button already pushed into Preferences.Current, and gives the site back its pod.
        /// </summary>
        private void UserPreferences_Closing(object sender, CancelEventArgs e)
        {
            // Anything but true, including a close from the title bar, takes the cancel branch.
            if (DialogResult == true)
                Preferences.Current.SaveSettingsAsync();
            else
            {
                Preferences.Current.LoadSettingsAsync();
                Globals.CurrentSite.UsbPod = siteUsbPod;
            }
        }

        /// <summary>
        /// Accepts whole hours 0 to 12, turns 12 into hour 0, then adds the minute box; for example
        /// "3" with "30" gives 210. Any other text is replaced by the last accepted hour and
        /// selected, so the next keystroke overwrites it.
        /// </summary>
        private void tbDefaultHr_TextChanged(object sender, RoutedEventArgs e)
        {
            int hr = 6;
            if (int.TryParse(tbDefaultHr.Text, out hr) && hr >= 0 && hr <= 12)
            {
                if (hr == 12)
                {
                    hr = 0;
                    tbDefaultHr.Text = "12";
                }

                NewDefaultStart = hr * 60 + int.Parse(tbDefaultMin.Text);
                prevDefaultHr = hr;
                // Caps the total at 719, which is 11:59.
                if (NewDefaultStart > 719)
                {
                    tbDefaultHr.Text = "11";
                    tbDefaultMin.Text = "59";
                    NewDefaultStart = 719;
                }

            }
            else
            {
                // Hour 0 is shown as "12", as when the dialog opens.
                tbDefaultHr.Text = prevDefaultHr == 0 ? "12" : prevDefaultHr.ToString();
                tbDefaultHr.SelectAll();
            }

        }

        /// <summary>
        /// Accepts minutes 0 to 59 and recomputes the total from the hour box, where "12" counts as
        /// hour zero; for example "5" with "07" gives 307, and "12" with "07" gives 7.
        /// </summary>
        private void tbDefaultMin_TextChanged(object sender, RoutedEventArgs e)
        {
            int min = 0;
            if (int.TryParse(tbDefaultMin.Text, out min) && min >= 0 && min < 60)
            {
                if (tbDefaultHr.Text == "12")
                {
                    NewDefaultStart = min;
                }
                else
                {
                    NewDefaultStart = int.Parse(tbDefaultHr.Text)*60 + min;
                }
                prevDefaultMin = min;
                if (NewDefaultStart > 719)
                {
                    tbDefaultHr.Text = "11";
                    tbDefaultMin.Text = "59";
                    NewDefaultStart = 719;
                }
            }
            else
            {
                // Invalid text reverts to the last accepted minute in two digits and is selected
                // for overwriting.
                tbDefaultMin.Text = prevDefaultMin.ToString("00");
                tbDefaultMin.SelectAll();
            }
        }

        /// <summary>
        /// Ignores a closed drop-down with nothing selected; otherwise it records the old pod in
        /// prevUSB before writing the new one into the current site.
        /// </summary>
        private void cbPodType_DropDownClosed(object sender, EventArgs e)
        {
            if (cbPodType.SelectedItem == null)
                return;
            prevUSB = Globals.CurrentSite.UsbPod;
            Globals.CurrentSite.UsbPod = cbPodType.SelectedItem.ToString();

        }

        /// <summary>
        /// Each radio handler writes its caption as the pod name, the same strings SetUsbDevice
        /// matches, so the choice applies to the site at once.
        /// </summary>
        private void rbMoistureSensor_Checked(object sender, RoutedEventArgs e)
        {
            Globals.CurrentSite.UsbPod = rbMoistureSensor.Content.ToString();
        }

        private void rbSmartPod_Checked(object sender, RoutedEventArgs e)
        {
            Globals.CurrentSite.UsbPod = rbSmartPod.Content.ToString();
        }

        private void rbTimePod_Checked(object sender, RoutedEventArgs e)
        {
            Globals.CurrentSite.UsbPod = rbTimePod.Content.ToString();
        }

        #endregion Event Handlers 
    }
}
