namespace Welnedor
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Documents;
    using Ecxtra.Database;
    using Welnedor.Dialogs;
    using Ecxtra.Helpers;
    using System.Windows.Controls.Primitives;
    using Welnedor.Messaging;
    using Welnedor.Controls;
    using UsbApi;
    using NormalControl;
    using System.Windows.Documents;
    using Welnedor.Weather;

    public partial class MainWindow : Window
    {
        #region Settings Tab, Seasonal Adjust,  Proack Runtime
        private void sZoneSeasonalAdjust_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                double season = 0.0;
                season = sZoneSeasonalAdjust.Value;
                tbZoneSeasonAdjust.Text = sZoneSeasonalAdjust.Value.ToString();
                // The int cast truncates a fractional slider value, so 87.6 is stored as 87.
                Globals.SelectedZone.SeasonAdjust = (int)sZoneSeasonalAdjust.Value;
                // The displayed runtime is the base runtime times the percentage, truncated toward
                // zero. For example, a base of 15 at 75 gives 11.25, shown as 11. Only the text
                // boxes change; Runtimes itself is left unscaled.
                tbProARunTime.Text = ((int)(Globals.SelectedZone.Runtimes[0] * (season / 100.0))).ToString();
                tbProBRunTime.Text = ((int)(Globals.SelectedZone.Runtimes[1] * (season / 100.0))).ToString();
                tbProCRunTime.Text = ((int)(Globals.SelectedZone.Runtimes[2] * (season / 100.0))).ToString();
                m_cal.showZoneRectangles();

                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        private void tbZoneSeasonAdjust_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The slider only follows whole-number entries.
            int intTextBoxString = 0;
            try
            {
                if (int.TryParse(tbZoneSeasonAdjust.Text, out intTextBoxString))
                {
                    // Values under 10 are ignored so that typing a multi-digit number, such as "1"
                    // on the way to "100", does not drag the slider down. Setting the slider
                    // raises ValueChanged, which writes the same text back; this handler then
                    // parses it again with no further change.
                    if(intTextBoxString>=10)
                        sZoneSeasonalAdjust.Value = (double)intTextBoxString;
                }
                else
                {
                    // Text that does not parse reverts to the slider value.
                    tbZoneSeasonAdjust.Text = sZoneSeasonalAdjust.Value.ToString();
                }
            }
            catch { ;/* ignore */ }
        }

        private void sbProARuntime_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                // The scrollbar is used as an up/down button pair. Below the 0.5 midpoint counts
                // as one step up and anything else as one step down, and it is re-centred at 0.5
                // so the next click can go either way.
                if (sbProARuntime.Value < 0.5)
                    ProARuntime++;
                else
                    ProARuntime--;
                sbProARuntime.Value = 0.5;
                // Runtimes holds the unscaled base values that the seasonal handler multiplies.
                // The stepped value is only written back when the adjustment is exactly 100. At
                // any other percentage ProARuntime changes but the zone's stored runtime does not.
                if (Globals.SelectedZone.SeasonAdjust == 100)
                {
                    Globals.SelectedZone.Runtimes[0] = ProARuntime;
                }
                m_cal.showZoneRectangles();

                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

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
                pbForecastProgress.Visibility = Visibility.Hidden;
                Welnedor.Dialogs.MultipleWeatherLocations mwl
                    = new Welnedor.Dialogs.MultipleWeatherLocations(e.LocationToIdDict.Keys.ToArray());
                mwl.Owner = System.Windows.Application.Current.MainWindow;
                bool? res = mwl.ShowDialog();
                // A cancelled dialog leaves the zip and weather untouched, with the progress bar
                // already hidden.
                if (res == true)
                {
                    tbZipCode.Text = mwl.SelectedLocation;
                    // The sender is reused when it is a WeatherRetriever, with a new instance as
                    // the fallback.
                    WeatherRetriever _weather
                        = sender as WeatherRetriever ?? new WeatherRetriever();
                    // SelectedLocation comes from the dictionary's own keys, which were passed to
                    // the dialog, so this lookup matches one of them.
                    _weather.GetDirectWeatherAsync(e.LocationToIdDict[mwl.SelectedLocation]);
                }
            }
            catch (Exception xc)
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
            // Any exception below is swallowed, leaving the site fields set up to that point.
            List<string[]> sList = new List<string[]>();
            try
            {
                pbForecastProgress.Visibility = Visibility.Hidden;
                string s = e.UniqueLocationString; // zipcode
                Globals.CurrentSite.LocationName = s;
                tbAvgTemp.Text = e.Result.AverageTemperature.ToString();
                Globals.CurrentSite.Temperature = e.Result.AverageTemperature;
                Globals.CurrentSite.Humidity = e.Result.AverageHumidity;
                Globals.CurrentSite.Wind = e.Result.AverageWindSpeed;
                Globals.CurrentSite.DailyET = e.Result.ET;
                sList = getLatLon(Globals.CurrentSite.LocationName);
                if (sList.Count > 0)
                {
                    Globals.CurrentSite.Latitude = Double.Parse(sList[0][3]);
                    Globals.CurrentSite.Longitude = Double.Parse(sList[0][4]);
                }
                else {
                    // When the zip is not found in the local table, these fixed coordinates are
                    // used instead.
                    Globals.CurrentSite.Latitude = 39.0;
                    Globals.CurrentSite.Longitude = 98.0;
                }
                // LastUpdate must be set before the summary below, which prints it.
                Globals.CurrentSite.LastUpdate = DateTime.Now;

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
                tbZipCode.Text = Globals.CurrentSite.LocationName;
                Globals.MainWindow.IsSiteModified = true;
                // The advisor is recalculated automatically only for the "Time Pod" device.
                if (Globals.CurrentSite.UsbPod == "Time Pod")
                {
                    RunAdvisorCalculation();
                }
            }
            catch (Exception)
            {
            }
        }


        private List<string[]> getLatLon(string zip)
        {
            string[] data = null;
            List<string[]> mapOfZipCognitiveData = new List<string[]>();
            try
            {
                TextReader tr = new StreamReader(Application.GetResourceStream(new Uri(@"Resources/zipcode.csv", UriKind.Relative)).Stream);

                string currentLine;
                while ((currentLine = tr.ReadLine()) != null)
                {
                    data = currentLine.Split(',');

                    // This is a substring match on the first column and stops at the first
                    // matching line. A partial zip therefore picks the first line that contains it
                    // anywhere, not only an exact code.
                    if (data[0].IndexOf(zip) != -1)
                    {
                        mapOfZipCognitiveData.Add(data);
                        break;
                    }
                }
                tr.Close();
                // If no line matched, indexing [0] throws, the catch swallows it, and the empty
                // list is returned; callers must check Count. Columns 3 and 4 lose one character
                // at each end, so a field stored as "33.1" with its surrounding quotes comes back
                // as 33.1, ready for Double.Parse.
                string s = mapOfZipCognitiveData[0][3];
                int len = s.Length;
                mapOfZipCognitiveData[0][3] = s.Substring(1, len - 2);
                s = mapOfZipCognitiveData[0][4];
                len = s.Length;
                mapOfZipCognitiveData[0][4] = s.Substring(1, len - 2);
            }
            catch { }

            return mapOfZipCognitiveData;
        }

        private void weather_WeatherLoadFailed(object sender, WeatherLoadFailedEventArgs e)
        {
            pbForecastProgress.Visibility = Visibility.Hidden;
            if (ShowErrorMessage)
            {
                switch (e.FailureReason)
                {
                    case WeatherLoadFailureReason.NoNetworkConnectivity:
                        // The flag is cleared after the first message, so later failures stay
                        // silent until ShowErrorMessage is set true again.
                        ShowErrorMessage = false;
                        ValnetraMessage.ShowError("You must be connected to the internet to retrieve weather information.");
                        break;
                    case WeatherLoadFailureReason.InvalidSearchText:
                        ShowErrorMessage = false;
                        ValnetraMessage.ShowError("The search value \"" + tbZipCode.Text + "\" is invalid.");
                        break;
                    default:
                        // Any other failure reason throws out of this handler; nothing here
                        // catches it.
                        throw new ArgumentException("The enum value \"" + e.FailureReason + "\" is unaccounted for.");
                }
            }
        }
        #endregion

        #region Advisor
        private bool IsValuesAllValid()
        {
            bool valid = true;
            tbAdvisorOutput.Text = "";

            // Zone fields are checked before weather fields, and only one of the two messages is
            // ever shown.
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

            // This assigns rather than appends, so a missing zone replaces any earlier message.
            if (Globals.SelectedZone == null)
            {
                tbAdvisorOutput.Text = "Please select a zone.";
            }

            // Validity is decided solely by whether any message was written.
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
                if (int.TryParse(tbAvgTemp.Text, out s) && s < 212)
                {
                    // 200 is accepted and stored as the temperature, but the scrollbar is set to 0
                    // for it. Other values under 212 move the scrollbar to the same number, and
                    // negative numbers are accepted.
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
                    // Rejected text reverts to the scrollbar value and is selected so the next
                    // keystroke replaces it. The site is still marked modified.
                    tbAvgTemp.Text = sbTemperatureScroll.Value.ToString();
                    tbAvgTemp.SelectAll();
                }
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

        private void sbTemperatureScroll_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // The scrollbar works as a one-step spinner and runs against its own direction: a
                // value above the text lowers the temperature by one and a lower value raises it
                // by one. Each event moves by one step however far the thumb jumped. Writing
                // tbAvgTemp.Text fires tbAvgTemp_TextChanged, which snaps the scrollbar to the new
                // text value, so the next pass finds them equal. For example, text 70 and
                // scrollbar moved to 71 gives text 69, and the scrollbar is then set to 69.
                if ((int)sbTemperatureScroll.Value > int.Parse(tbAvgTemp.Text))
                {
                    tbAvgTemp.Text = (int.Parse(tbAvgTemp.Text) - 1).ToString();
                    Globals.CurrentSite.Temperature = (int.Parse(tbAvgTemp.Text)) - 2;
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

        private void cbHumidity_DropDownClosed(object sender, EventArgs e)
        {
            // Each list index maps to a fixed humidity percentage; no selection stores 0.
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

        private void cbWind_DropDownClosed(object sender, EventArgs e)
        {
            // Both the last entry and no selection store a wind speed of 0.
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
            string str = tbZipCode.Text;

            if (e.Key == Key.Return)
            {
                // Enter runs the same path as clicking the forecast button.
                btnGetForecast.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void tbZipCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            int s = 0;
            if (!int.TryParse(tbZipCode.Text, out s))
            {
                if (tbZipCode.Text.Length > 0)
                {
                    // Removing one character re-enters this handler through TextChanged, so
                    // trailing characters are stripped one at a time until the text parses or is
                    // empty. For example, "9021a" becomes "9021", and a pasted "12ab" goes through
                    // "12a" to "12". Digit strings beyond the int range also fail TryParse and
                    // lose their last digit. Text that parses is left as typed, so leading zeros
                    // stay.
                    tbZipCode.Text = tbZipCode.Text.Substring(0, tbZipCode.Text.Length - 1);
                }
                tbZipCode.SelectAll();
            }
        }

        #endregion
        #region Calendar and Program Restrictions

        /// <summary>
        /// Bit i of ScheduleDays stands for day i, from Sun = 0x01 to Sat = 0x40. The result lists
        /// the days whose bit is clear, each followed by ", ", including the last. For example,
        /// 0x41 (Sun and Sat set) gives "Mon, Tue, Wed, Thu, Fri, ", and 0x7F gives an empty
        /// string.
        /// </summary>
        private string showRestrictionDays()
        {
            string sSchedule = "";
            int m_restrictionDaysNew = (int)Globals.CurrentSite.Restrictions.ScheduleDays;
            int[] dayCalArray = new int[] { 0x01, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40 };

            for (int i = 0; i < dayCalArray.Length; ++i)
            {
                switch (i)
                {
                    case 0:
                        if ((m_restrictionDaysNew & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Sun, ";
                        }
                        break;
                    case 1:
                        if ((m_restrictionDaysNew & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Mon, ";
                        }
                        break;
                    case 2:
                        if ((m_restrictionDaysNew & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Tue, ";
                        }
                        break;
                    case 3:
                        if ((m_restrictionDaysNew & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Wed, ";
                        }
                        break;
                    case 4:
                        if ((m_restrictionDaysNew & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Thu, ";
                        }
                        break;
                    case 5:
                        if ((m_restrictionDaysNew & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Fri, ";
                        }
                        break;
                    case 6:
                        if ((m_restrictionDaysNew & dayCalArray[i]) <= 0)
                        {
                            sSchedule += "Sat, ";
                        }
                        break;
                }
            }
            return sSchedule;
        }

        
        public void setRestrictionCalDays()
        {
            int m_itotDays;
            int[] dayCalArray = new int[] { 0x01, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40 };

            m_itotDays = (int)Globals.CurrentSite.Restrictions.ScheduleDays;
            // The masked value passed on is either 0 or the day's own bit, not 1. For example,
            // Wednesday (i = 3) receives 0x08 when set.
            for (int i = 0;i<dayCalArray.Length;++i)
                setRestrictionDays(i,(m_itotDays & dayCalArray[i]));
            
        }


        /// <summary>
        /// Index -1 leaves ScheduleType unchanged but still falls through to the hiding branch and
        /// marks the site modified.
        /// </summary>
        private void cbRestrictions_SelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            //Ignore initial
            if(cbRestrictions.SelectedIndex!=-1)
                Globals.CurrentSite.Restrictions.ScheduleType = setExclusionType(cbRestrictions.SelectedIndex);

            // Only index 1 shows the per-day controls and resyncs them from ScheduleDays. Every
            // other index hides the checkboxes, labels and day images.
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
            Globals.MainWindow.IsSiteModified = true;
        }

        private void cbRestrictionSun_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked.Value throws on an indeterminate checkbox; the catch then skips the
                // update entirely.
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
                // The calendar is redrawn after the restriction change so the zone rectangles
                // reflect the new days.
                m_cal.showZoneRectangles();
                Globals.MainWindow.IsSiteModified = true;
            }
            catch { ;/* ignore */ }
        }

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
            // Setting IsChecked from code does not raise Click in WPF, so the event is raised by
            // hand to run the same remove-day path as a user uncheck.
            cbRestrictionSun.IsChecked = false;
            cbRestrictionSun.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionMon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbRestrictionMon.IsChecked = false;
            cbRestrictionMon.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionTue_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbRestrictionTue.IsChecked = false;
            cbRestrictionTue.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionWed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbRestrictionWed.IsChecked = false;
            cbRestrictionWed.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionThu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbRestrictionThu.IsChecked = false;
            cbRestrictionThu.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionFri_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbRestrictionFri.IsChecked = false;
            cbRestrictionFri.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void imgRestrictionSat_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbRestrictionSat.IsChecked = false;
            cbRestrictionSat.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion
    }
}
