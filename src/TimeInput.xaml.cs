/*
 * A WPF user control for entering a time of day as hour, minute and AM/PM. Hour is stored as 0–23
 * but shown in 12-hour form, and the AM/PM combo box is kept in step with it; Minute rolls past 59
 * or below 0 into the next or previous hour. A scrollbar works as an up/down spinner for whichever
 * text box last got focus, and the lost-focus handlers parse typed text back through the
 * properties. Each setter writes straight to the named child controls and raises PropertyChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Welnedor.Properties;

namespace Welnedor
{
	#region Class Methods
	/// <summary>
	/// A UserControl for strict user input of Time values
	/// </summary>
	public partial class TimeInput : UserControl, INotifyPropertyChanged
	{
		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public TimeInput()
		{
			InitializeComponent();
            // The setters write to txtHours, txtMins and cbAMPM, so they must run after
            // InitializeComponent has created those controls. Hour 0 shows "12" and selects AM.
            Hour = 0;
            Minute = 0;
            // The scrollbar rests in the middle so a click on either arrow moves it off 0.5 and
            // sbIncreaseDecrease_Scroll can tell the direction.
            sbIncreaseDecrease.Value = SBCONSTANTVALUE;
            // Turns on every inner control and checks cbEnabled.
            Enabled = true;
		}
		#endregion

		#region Notify when a property has changed
		/// <summary>
		/// Standard OnPropertyChanged Implementation
		/// </summary>
		/// <param name="propName"></param>
		protected void Notify(string propName)
		{
			if ( this.PropertyChanged != null )
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
			}
		}
        #endregion
        #endregion

        #region Class Members

        /// <summary>
        /// mins starts at 0. Index and Program only store values for callers.
        /// </summary>
        private int index, program, mins;
        /// <summary>
        /// The constructor sets Hour to 0, so this starting value is replaced before anything is
        /// shown.
        /// </summary>
        private int hours = 12;
        /// <summary>
        /// Holds "hour" or "min", set by the GotFocus handlers. Any other value, including null
        /// before either box has had focus, makes the spinner change Minute.
        /// </summary>
        private string target;
        private TimeMeridiem ampm;
        private bool isEnabled;
        private bool isCheckBoxEnabled;
        private readonly double SBCONSTANTVALUE = 0.5;

        #region INotifyPropertyChanged methods
        /// <summary>
        /// INotifyPropertyChanged events
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets/Sets the start time index for this TimeInput object
        /// </summary>
        public int Index { get { return index; } set { index = value; } }
        /// <summary>
        /// Gets/Sets the Program index for this TimeInput object
        /// </summary>
        public int Program { get { return program; } set { program = value; } }
        /// <summary>
        /// Gets/Sets the Hour value of the Time struct
        /// </summary>
        public int Hour
        {
            get    { return hours;  }
            set    {
                // In C#, % keeps the sign, so 25 becomes 1 but -1 stays -1 and falls to the
                // negative branch below. Examples: 12 shows "12" PM, 0 shows "12" AM, 13 shows
                // "01" PM.
                hours = value % 24;
                
				if ( hours == 12 )
				{
					this.txtHours.Text = hours.ToString("D2");
					this.AMPM = TimeMeridiem.PM;
				}
				else if ( hours == 0 )
				{
					this.txtHours.Text = (12).ToString("D2");
					this.AMPM = TimeMeridiem.AM;
				}
				else if ( hours > 11 )
				{
					this.txtHours.Text = ( hours % 12 ).ToString("D2");
					this.AMPM = TimeMeridiem.PM;
				}
				else if ( hours < 0 )
				{
					// Any negative value becomes 23 and shows "11" PM. For example, decrementing
					// from midnight wraps to 11 PM.
					this.hours = 23;
					this.txtHours.Text = ( hours % 12 ).ToString("D2");
					this.AMPM = TimeMeridiem.PM;
				}
				else
				{
					this.txtHours.Text = hours.ToString("D2");
					this.AMPM = TimeMeridiem.AM;
				}
                this.Notify("Hour");
            }
        }
        /// <summary>
        /// Gets/Sets the minutes value of the Time struct
        /// </summary>
        public int Minute
        {
            get { return mins; }
            set
            {
                // Overflow moves the hour by exactly one, however far out of range the value is.
                // For example, 75 becomes the next hour at :00, and -3 becomes the previous hour
                // at :59.
                if (value > 59)
                {
                    Hour += 1;
                    mins = 0;
                }
                else if (value < 0)
                {
                    Hour -= 1;
                    mins = 59;
                }
                else
                {
                    mins = value;
                }
                txtMins.Text = mins.ToString("D2");
                Notify("Minute");
            }
        }
        /// <summary>
        /// Gets/Sets if the Time is in the AM or the PM
        /// </summary>
        public TimeMeridiem AMPM
        {
            get { return ampm; }
            set 
            {
                ampm = value;
                cbAMPM.SelectedIndex = ampm == TimeMeridiem.AM ? 0 : 1;
                // Listeners receive the property name "Time" for this change.
                this.Notify("Time");
            }
        }
        public bool Enabled
        {
            get { return isEnabled; }
            set 
            {
                isEnabled = value;
                if ( isEnabled ) {
                    this.txtHours.IsEnabled = true;
                    this.txtMins.IsEnabled = true;
                    this.sbIncreaseDecrease.IsEnabled = true;
                    this.cbAMPM.IsEnabled = true;
                    // The notification carries "Enabled" here and "Disabled" in the other branch,
                    // not one fixed property name.
                    Notify("Enabled");
                }
                else {
                    this.txtHours.IsEnabled = false;
                    this.txtMins.IsEnabled = false;
                    this.sbIncreaseDecrease.IsEnabled = false;
                    this.cbAMPM.IsEnabled = false;
                    Notify("Disabled");                
                }
                this.cbEnabled.IsChecked = isEnabled;
            }
        }
        public bool EnableCheckBox
        {
            get { return isCheckBoxEnabled; }
            set
            {
                isCheckBoxEnabled = value;
                // The check box stays usable while either the flag is set or the box is checked.
                // Otherwise every inner control is disabled and the box is unchecked.
                if ( isCheckBoxEnabled | this.cbEnabled.IsChecked.Value ) {
                    this.cbEnabled.IsEnabled = true;
                }
                else {
                    this.cbEnabled.IsEnabled = false;
                    this.txtHours.IsEnabled = false;
                    this.txtMins.IsEnabled = false;
                    this.sbIncreaseDecrease.IsEnabled = false;
                    this.cbAMPM.IsEnabled = false;
                    this.cbEnabled.IsChecked = false;
                }
            }
        }
        #endregion

        #endregion

        #region Event Handlers
        /// <summary>
        /// Event handler for clicking the increment/decrement scrollbar; changes the hour or minute value
        /// that currently has focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void sbIncreaseDecrease_Scroll(object sender, RoutedEventArgs e)
        {
            // A value below the midpoint counts as an increase. A value at or above it counts as a
            // decrease.
            if ( sbIncreaseDecrease.Value < SBCONSTANTVALUE) {
                if (target == "hour")
                    Hour += 1;
                else
                    Minute += 1;
            }
            else {
                if (target == "hour")
                    Hour -= 1;
                else
                    Minute -= 1;
            }
            // Puts the thumb back in the middle so the next click is measured from the same point.
            sbIncreaseDecrease.Value = SBCONSTANTVALUE;
        }

        private void cbEnabled_Checked(object sender, RoutedEventArgs e)
        {
            Enabled = true;
        }

        private void cbEnabled_Unchecked(object sender, RoutedEventArgs e)
        {
            Enabled = false;
        }

        /// <summary>
        /// The Hour setter stores hours before it sets AMPM. So when this handler runs because of
        /// that update, Hour is already on the matching side and nothing changes.
        /// </summary>
        private void cbAMPM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ( (sender as ComboBox).SelectedIndex == 0 ) {
                AMPM = TimeMeridiem.AM;
                if (Hour > 11)
                    Hour -= 12;
            }
            else {
                AMPM = TimeMeridiem.PM;
                if (Hour < 12)
                    Hour += 12;
            }
        }

        private void txtHours_LostFocus(object sender, RoutedEventArgs e)
        {
            int hour;
            // Unparseable text keeps the current hour. The typed number is read as 12-hour time:
            // under PM, 3 becomes 15; under AM, 12 becomes 0. A larger number such as 30 under PM
            // goes to the setter unchanged and becomes 6 AM.
            if ( !Int32.TryParse((sender as TextBox).Text, out hour) )
                hour = this.Hour;

            if (this.AMPM == TimeMeridiem.PM)
            {
                if (hour < 12) 
                    hour += 12;
            }
            else if (hour == 12)
                hour = 0;

            this.Hour = hour;
        }

        private void txtMins_LostFocus(object sender, RoutedEventArgs e)
        {
            int min;
            // Unparseable text keeps the current minutes. Out-of-range numbers go through Minute's
            // one-hour rollover.
            if ( !Int32.TryParse((sender as TextBox).Text, out min) )
                min = this.Minute;
            this.Minute = min;
        }

		private void txtHours_GotFocus(object sender, RoutedEventArgs e)
		{
			// Records which box the spinner will change.
			this.target = "hour";
		}

		private void txtMins_GotFocus(object sender, RoutedEventArgs e)
		{
			this.target = "min";
		}

		
		#endregion
		
	}
}
