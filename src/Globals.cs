using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml;

using Welnedor.DataStructures;

namespace Welnedor
{
	/// <summary>
	/// Process-wide application state. The selected zone and program point into CurrentSite's data.
	/// </summary>
	public static class Globals
	{
		// allow specific page navigation from anywhere in the app
		/// <summary>
		/// The public variable that gets the current MainWindow
		/// </summary>
		public static MainWindow MainWindow { get { return Application.Current.MainWindow as MainWindow; } }
		#region Properties
		/// <summary>
		/// Get or sets the current siteobject that we operate on
		/// </summary>
		public static Site CurrentSite { get { return currentSite; } set { currentSite = value; } }

		/// <summary>
		///  Constants Start Times
		/// </summary>
		public static int MaximumStartTime { get {return MAXSTARTTIME; } set { MAXSTARTTIME = value;} }
		/// <summary>
		///  Constants Programs
		/// </summary>
		public static int MaximumProgram { get { return MAXPROGRAM; } set { MAXPROGRAM = value; } }
		/// <summary>
		///  Constants Zones
		/// </summary>
		public static int MaximumZone { get { return MAXZONE; } set { MAXZONE = value; } }
		/// <summary>
		///  Constants Intervals.Days
		/// </summary>
		public static int MaximumIntervalDay{ get { return MAXINTERVALDAY; } set { MAXINTERVALDAY = value; } }
		
		/// <summary>
		/// Startime default
		/// </summary>
		public static int DefaultStartTime { get { return Globals.defaultStartTime; } set { Globals.defaultStartTime = value; } }

		/// <summary>
		/// Currently Selected Program Object
		/// </summary>
		public static Program SelectedProgram
		{
			get { return selectedProgram; }
			set
			{
				// Raised only when another program is set.
				if ( selectedProgram != value)
				{
					selectedProgram = value;
					OnSelectedProgramChanged(new SelectedProgramChangedEventArgs(selectedProgram));
				}
			}
		}
		/// <summary>
		/// Currently Selected Zone Object
		/// </summary>
		public static Zone SelectedZone 
		{ 
			get { return selectedZone; }
			set 
			{
				if ( selectedZone != value )
				{
					selectedZone = value;
				}
				// Raised on every set, even when the same zone is set again.
				OnSelectedZoneChanged(new SelectedZoneChangedEventArgs(selectedZone));
			}
		}

		/// <summary>
		/// XML nodes for the seven days of the week
		/// </summary>
		public static XmlNodeList XmlSevenDays
		{
			get { return m_XmlSevenDays; }
			set { m_XmlSevenDays = value; }
		}

		/// <summary>
		/// Property that defines if there is an update in progress
		/// </summary>
		public static bool UpdateInProgress 
		{
			get { return updateInProgress; }
			set { updateInProgress = value; }
		}
		#endregion

		#region Delegates and Events
		/// <summary>
		/// The handler that is invoked when the SelectedZone changes.
		/// </summary>
		public static event Action<SelectedZoneChangedEventArgs> SelectedZoneChanged;

		/// <summary>
		/// The handler that is invoked when the SelectedProgram changes.
		/// </summary>
		public static event Action<SelectedProgramChangedEventArgs> SelectedProgramChanged;

		/// <summary>
		/// Raised when the application is activated
		/// </summary>
		public static event EventHandler MainWindowInitialized
		{
			// This forwards to Application.Activated, so handlers run each time the application is
			// activated, not only once.
			add { Application.Current.Activated += value; }
			remove { Application.Current.Activated -= value; }
		}

		#endregion





		#region Event Handlers
		private static void OnSelectedZoneChanged(SelectedZoneChangedEventArgs e)

		{ 
			// The event is checked for null before raising, so having no subscribers is allowed.
			if ( Globals.SelectedZoneChanged != null )
			{
				// invoke on the main UI thread
				if ( Application.Current.Dispatcher.CheckAccess() )
				{
					Globals.SelectedZoneChanged(e);
				}
				else
				{
					// Copied into a delegate so BeginInvoke can call it later on the UI thread
					// with e as the argument.
					Action<SelectedZoneChangedEventArgs> action = Globals.SelectedZoneChanged;
					// Off the UI thread the call is queued, so this method returns before the
					// handlers have run.
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, action, e);
				}
			}
		}

		private static void OnSelectedProgramChanged(SelectedProgramChangedEventArgs e)

		{
			if ( Globals.SelectedProgramChanged != null )
			{
				// invoke on the main UI thread
				if ( Application.Current.Dispatcher.CheckAccess() )
				{
					Globals.SelectedProgramChanged(e);
				}
				else
				{
					Action<SelectedProgramChangedEventArgs> action = Globals.SelectedProgramChanged;
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, action, e);
				}
			}
		}
		#endregion

		#region Class Members
		/// <summary>
		/// Site that represents the object that we will communicate between pages
		/// </summary>
		private static Site currentSite = new Site();

		// ZONE AND PROGRAM -- currently pointers into the current site data members.  ugly but workable.
		private static Zone selectedZone = null;
		private static Program selectedProgram = null;

		// CONSTANTS
		private static int MAXSTARTTIME = 4;
		private static int MAXPROGRAM = 3;
		private static int MAXZONE = 12;
		private static int MAXINTERVALDAY = 7;
        /// <summary>
        /// Same default as Preferences.DefaultStartTime; the two values are kept separately and
        /// nothing links them.
        /// </summary>
        private static int defaultStartTime = 360;

        // XML (wbn)
        private static XmlNodeList m_XmlSevenDays;
        
        /// <summary>
        /// flag for doing an update
        /// </summary>
        private static bool updateInProgress = false;

        #region XML and other file handling
        public static readonly string Forum_URL = "http://forum.sprinkler-controller.example";
        public static readonly string Support_URL = "https://support.sprinkler-controller.example/solutions_home/222";
        public static readonly string Website_URL = "http://www.sprinkler-controller.example";
        public static readonly string Registration_URL = "http://www.sprinkler-controller.example/registration_form.pdf";
        public static readonly string UserGuideSmart_URL = "http://www.sprinkler-controller.example/pdfs/smart_userguide.pdf";
        public static readonly string UserGuideTime_URL = "http://www.sprinkler-controller.example/pdfs/userguide.pdf";
        /// <summary>
        /// The trailing backslash is needed because PreferencesPath is built by plain concatenation
        /// with the file name.
        /// </summary>
        public static readonly string ApplicationDirectory = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"\The Valnetra Company\ECXTRA\");
        public static readonly string ImageDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        #endregion

        #region VERSION NUMBERS
        /// <summary>
        /// Ecxtra Version number
        /// </summary>
        public static readonly string Ecxtra_Version = "2.0.26";
        /// <summary>
        /// Ecxtra Patent number
        /// </summary>
        public static readonly string Ecxtra_Patents = "7010395";
        #endregion

		#endregion
	}
}
