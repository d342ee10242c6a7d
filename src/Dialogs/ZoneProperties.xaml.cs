/*
 * Walks the user through the current site's zones one at a time, setting name, exposure,
 * sprinkler, plant, slope and soil for each. m_index is the position in the zone list, and the
 * Next and Back buttons move it. indexInRange then either selects the zone at that position, shows
 * the edit controls and rebuilds the hint text, or, one past the last zone, hides them and shows a
 * completion message with Next renamed Finish. Zones reach the controls through the static
 * Globals.SelectedZoneChanged event, whose handler binds every control to the event's zone. Finish
 * closes the dialog and hands control back to the main window.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;

using System.Windows.Input;
using System.Windows.Documents;

using Welnedor.DataStructures;
using Welnedor.Tools;
using BindingConverters = Welnedor.Tools.BindingConverters;


namespace Welnedor.Dialogs
{
    public partial class ZoneProperties : Window
    {

        #region Fields (5) 

        /// <summary>
        /// Position in Globals.CurrentSite.ZoneList; a value equal to the list count means the
        /// finish page.
        /// </summary>
        private int m_index;
        
        /// <summary>
        /// Hint text from the XAML, captured in the constructor before any page replaces it, and
        /// reused on every zone page.
        /// </summary>
        string initialText;
        /// <summary>
        /// Bold text placed before and after the worksheet link in the hint.
        /// </summary>
        string initialTextBold1 = "Helpful Hint: Use the ";
        string initialTextBold2 = " to gather details for each zone ahead of time and use it for reference to quickly enter details";
        string hyperlink = "http://www.zone-worksheet.example";

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// index picks the zone shown first.
        /// </summary>
        public ZoneProperties(int index)
        {   
            try
            {
                InitializeComponent();
                // Set the window theme to defaults.
                WindowTools.ApplyDefaultDialogTheme(this);
                m_index = index;

                initialText = tbZonePropOutput.Text;
                // Attach listens.
                Globals.SelectedZoneChanged -= Globals_SelectedZoneChanged;
                // Removing the handler before adding it keeps it from being attached twice.
                Globals.SelectedZoneChanged += Globals_SelectedZoneChanged;
                // The event is static, so a closed dialog must stop listening.
                Closed += delegate { Globals.SelectedZoneChanged -= Globals_SelectedZoneChanged; };

                // Each combo box lists an enumeration from MainWindow, and the bindings map a
                // selected index to that enum value through EnumIntConverter.
                ComboBoxTools.SetEnumerationBased(cbExposure, typeof(MainWindow.ExposureTypes));
                ComboBoxTools.SetEnumerationBased(cbSprinkler, typeof(MainWindow.SprinklerTypes));
                ComboBoxTools.SetEnumerationBased(cbPlant, typeof(MainWindow.PlantTypes));
                ComboBoxTools.SetEnumerationBased(cbSlope, typeof(MainWindow.SlopeTypes));
                ComboBoxTools.SetEnumerationBased(cbSoil, typeof(MainWindow.SoilTypes));

                // Back starts disabled; indexInRange enables it once the position passes zero.
                btnBack.IsEnabled = false;

                if (Globals.CurrentSite.ZoneList.Count > 0)
                {
                    Globals.SelectedZone = Globals.CurrentSite.ZoneList[m_index];
                }
                
            }
            catch
            {

            }
        }

        /// <summary>
        /// Applies only the theme; it neither sets m_index nor listens for zone changes.
        /// </summary>
        public ZoneProperties()
        {
            // Set the window theme to defaults.
            WindowTools.ApplyDefaultDialogTheme(this);
        }

        #endregion Constructors 

        #region Methods (4) 

        // Private Methods (4) 

        private void Globals_SelectedZoneChanged(SelectedZoneChangedEventArgs obj)
        {
            // Fills the name and station first, then binds each control to the zone carried by the
            // event.
            try
            {
                
                
                tbZoneName.Text = obj.Zone.Name;
                lblZoneStation.Content = obj.Zone.Station.ToString(); 

                // Setup data binding for zone comboboxes.
                BindingTools.AddDataBinding("Exposure", obj.Zone, Selector.SelectedIndexProperty, cbExposure, BindingConverters.EnumIntConverter.Converter);
                BindingTools.AddDataBinding("Sprinkler", obj.Zone, Selector.SelectedIndexProperty, cbSprinkler, BindingConverters.EnumIntConverter.Converter);
                BindingTools.AddDataBinding("Plant", obj.Zone, Selector.SelectedIndexProperty, cbPlant, BindingConverters.EnumIntConverter.Converter);
                BindingTools.AddDataBinding("Slope", obj.Zone, Selector.SelectedIndexProperty, cbSlope, BindingConverters.EnumIntConverter.Converter);
                BindingTools.AddDataBinding("Soil", obj.Zone, Selector.SelectedIndexProperty, cbSoil, BindingConverters.EnumIntConverter.Converter);
                // Setup data binding for zone name in window.
                BindingTools.AddDataBinding("Name", obj.Zone, TextBox.TextProperty, tbZoneName);
                // Setup data binding for zone station in window.
                BindingTools.AddDataBinding("Station", obj.Zone, Label.ContentProperty, lblZoneStation);

                // A selection left at -1 falls back to a fixed entry: index 0 for plant, exposure
                // and slope, 1 for soil and 2 for sprinkler.
                if (cbPlant.SelectedIndex == -1)
                    cbPlant.SelectedIndex = 0;
                if(cbSprinkler.SelectedIndex == -1)
                    cbSprinkler.SelectedIndex = 2;
                if (cbExposure.SelectedIndex == -1)
                    cbExposure.SelectedIndex = 0;
                if (cbSoil.SelectedIndex == -1)
                    cbSoil.SelectedIndex = 1;
                if (cbSlope.SelectedIndex == -1)
                    cbSlope.SelectedIndex = 0;
            }
            catch
            {

            }
        }

        
        /// <summary>
        /// Stores the chosen plant's image on the zone's button, then either advances or, on the
        /// finish page, ends the wizard.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // get the plant image on the zone
                Button zoneButton = Globals.SelectedZone.ContainingGrid.Children[0] as Button;

                // The path is built from the plant item's text; an item shown as X gives
                // "../Resources/GenericX.jpg".
                string imgName = "../Resources/Generic" + cbPlant.SelectedItem.ToString() + ".jpg";
                ButtonTools.ApplyImage(zoneButton, imgName);   
                                         
                // If the button is next.
                if ((string)btnNext.Content == "Next")
                {
                    m_index++;
                    indexInRange(m_index, true);
                }
                else
                {
                    // Finish closes the dialog, puts the main window in manual mode with the first
                    // zone selected, and simulates a click on its forecast button.
                    Close();
                    Globals.MainWindow.m_manualMode = true;
                    Globals.SelectedZone = Globals.CurrentSite.ZoneList[0];
                    Globals.MainWindow.setZone();
                    Globals.MainWindow.btnGetForecast.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
            catch (Exception ex)
            {
                // Any exception on either path is shown to the user with its message.
                Messaging.ValnetraMessage.ShowError("Failed setting up the zone." + Environment.NewLine + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Steps back one zone; indexInRange resets a negative position to zero.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            m_index--;
            indexInRange(m_index, false);
        }

        /// <summary>
        /// Handles three cases of m_index. A negative position is reset to 0 with Back disabled. A
        /// position inside the list selects that zone, enables and shows the edit controls, and
        /// sets the caption to Next. A position at or past the count shows the finish page. For
        /// example, with three zones, positions 0 to 2 edit zones, Next from 2 gives 3 and the
        /// finish page, and Back from there returns to zone 2.
        /// </summary>
        private void indexInRange(int index, bool forward)
        {
            try
            {
                if (m_index >= 0 )
                {

                    if(m_index < Globals.CurrentSite.ZoneList.Count)
                    {
                        // Back is only available past the first zone.
                        if(m_index == 0)
                        {
                            btnBack.IsEnabled = false;
                        }
                        else
                        {
                            btnBack.IsEnabled = true;
                        }
                        Globals.SelectedZone = Globals.CurrentSite.ZoneList[m_index];
                        // Enable controls
                        tbZoneName.IsEnabled =
                            cbExposure.IsEnabled =
                            cbSprinkler.IsEnabled =
                            cbPlant.IsEnabled =
                            cbSlope.IsEnabled =
                            cbSoil.IsEnabled = true;
                        // Enable next button
                        btnNext.Content = "Next";

                        // Enable list item visibility
                        tbZoneName.Visibility =
                            lblZoneStation.Visibility =
                            cbExposure.Visibility =
                            cbSprinkler.Visibility =
                            cbPlant.Visibility =
                            cbSlope.Visibility =
                            cbSoil.Visibility =
                            lblPlant.Visibility =
                            lblSlope.Visibility =
                            lblSoil.Visibility =
                            lblSprinkler.Visibility =
                            lblExposure.Visibility =
                            lblZoneName.Visibility =
                            lblZoneNumber.Visibility =
                            lblZoneStation.Visibility = System.Windows.Visibility.Visible;

                        // Clearing Text removes the previous page's inlines, so the hint does not
                        // pile up as the user moves between zones.
                        tbZonePropOutput.Text = "";

                        // The link is handled in code by Hyperlink_RequestNavigate, which starts
                        // its address.
                        Hyperlink worksheetLink = new Hyperlink(new Run("Zone Worksheet"));
                        worksheetLink.NavigateUri = new Uri(hyperlink);
                        worksheetLink.RequestNavigate += Hyperlink_RequestNavigate;
                        tbZonePropOutput.Inlines.Add(new Run(initialText));
                        tbZonePropOutput.Inlines.Add(new Bold(new Run(initialTextBold1)));
                        tbZonePropOutput.Inlines.Add(new Bold(worksheetLink));
                        tbZonePropOutput.Inlines.Add(new Bold(new Run(initialTextBold2)));
                    }
                    else
                    {
                        // Past the last zone the caption becomes Finish, which btnNext_Click
                        // treats as the end of the wizard.
                        btnNext.Content = "Finish";
                        // Clear data sheet
                        tbZoneName.Text = "";
                        lblZoneStation.Content = "";

                        // Disable controls
                        tbZoneName.IsEnabled =
                            cbExposure.IsEnabled =
                            cbSprinkler.IsEnabled =
                            cbPlant.IsEnabled =
                            cbSlope.IsEnabled =
                            cbSoil.IsEnabled = false;
                        // Disable list item visibility
                        tbZoneName.Visibility =
                            lblZoneStation.Visibility =
                            cbExposure.Visibility =
                            cbSprinkler.Visibility =
                            cbPlant.Visibility =
                            cbSlope.Visibility =
                            cbSoil.Visibility =
                            lblPlant.Visibility =
                            lblSlope.Visibility =
                            lblSoil.Visibility =
                            lblSprinkler.Visibility =
                            lblExposure.Visibility =
                            lblZoneName.Visibility =
                            lblZoneNumber.Visibility =
                            lblZoneStation.Visibility = System.Windows.Visibility.Hidden;

                        // Pods other than the moisture sensor get sending instructions that name
                        // the pod; the moisture sensor gets printing instructions instead.
                        if (Globals.CurrentSite.UsbPod != "Moisture Sensor")
                        {
                            tbZonePropOutput.Text = string.Format("Congratulations! Set-up is now complete. \r\n\nClick Finish to review your Scheduling Advisor recommended schedule. " +
                                                              "If you wish you can make adjustments to the recommended schedule. Then " +
                                                              "connect the EC·XTRA {0} to your USB port and select Send Schedule to " +
                                                              "transfer your watering schedule to your {0}.", Globals.CurrentSite.UsbPod);
                        }
                        else
                        {
                            tbZonePropOutput.Text = string.Format("Congratulations! Set-up is now complete. \r\n\nClick Finish to review your Scheduling Advisor recommended schedule. " +
                                                              "If you wish you can make adjustments to the recommended schedule. Then " +
                                                              "print the recommended schedule and program your timer with the start times and run times.");
                        }
                        
                    }
                }
                else
                {
                    // A step back from the first zone lands here: the position returns to 0 and
                    // the page stays as it was.
                    m_index = 0;
                    btnBack.IsEnabled = false;
                }
            }
            catch
            {
            }
        }

        #endregion Methods

        /// <summary>
        /// Enter acts as a click on Next, so it advances or finishes.
        /// </summary>
        private void zoneProperties_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                btnNext.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Starts the link's address with the shell's default handler and marks the event
            // handled so nothing else acts on it.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
