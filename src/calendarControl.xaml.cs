/*
 * Draws a week of irrigation schedules as a WPF control, with a striped time-of-day grid on the
 * left and one column per weekday in which each zone's watering run is a coloured, clickable
 * block. DrawTimeIntervalGrid rebuilds the grid for the current zoom and recomputes slotHeight
 * (pixels per 60 minutes). showZoneRectangles then walks every program, subscribed zone and
 * enabled start time and places a block on each weekday that passes the site restriction and the
 * program's schedule type. Because the blocks read slotHeight, the zoom handlers always redraw the
 * grid first, then the blocks, then scroll. showZoneRectangles briefly points
 * Globals.SelectedProgram at each program in turn and restores it at the end. Clicking a block
 * hands its zone to MainWindow, and any zone selection change redraws every block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Welnedor.DataStructures;

namespace Welnedor
{
    /// <summary>
    /// Interaction logic for calendarControl.xaml
    /// </summary>
    public partial class calendarControl : UserControl
    {
        /// <summary>
        /// Null until setTimeInputList runs; after that it holds twelve entries, four start-time
        /// inputs for each of the three programs.
        /// </summary>
        private List<TimeInput> timeInputList;
        /// <summary>
        /// Reference date for the displayed week, set to the current time at construction;
        /// isEvenDay and isIntervalDay step back from it to that week's Sunday and forward to the
        /// weekday asked for.
        /// </summary>
        private DateTime m_weekspan;
        /// <summary>
        /// Grid rows are always drawn this tall whatever the zoom, so each row stands for
        /// zoomTimeInterval minutes and the total grid grows as the zoom shrinks.
        /// </summary>
        const double BASESLOTHEIGHT = 31.476F;  // at 60 minute zoom per time interval
        const int BASETIMEINTERVAL = 60;
        /// <summary>
        /// Pixels per 60 minutes at the current zoom; block heights, block offsets and scroll
        /// targets are all multiplied by it. The initial value is replaced in the constructor and
        /// again by every DrawTimeIntervalGrid call.
        /// </summary>
        double slotHeight = 31.47;
        /// <summary>
        /// When non-null, ClearDays keeps this button on the selected day and ScrollToView does not
        /// scroll.
        /// </summary>
        Button currentRectangleButton;
        /// <summary>
        /// The event whose program and start time are highlighted; null means no highlight and no
        /// skipped block on the selected day.
        /// </summary>
        ScheduledEvent CurrentlySelectedTimeSlot;
        /// <summary>
        /// One of the seven day grids, or null; ClearDays treats this grid's children differently
        /// from the other six.
        /// </summary>
        Grid CurrentlySelectedDay;

        /// <summary>
        /// The click handlers step it through 60, 30, 10 and 5; zoomETSchedule sets it to 10.
        /// </summary>
        int zoomTimeInterval; // how high is the zoomed out interval time
        /// <summary>
        /// zoomTimeInterval must be set before slotHeight is derived, and the grid is drawn before
        /// any blocks exist, so a freshly built control shows an empty 24-row day at 60-minute
        /// zoom.
        /// </summary>
        public calendarControl()
        {
            InitializeComponent();
            m_weekspan = System.DateTime.Now;
            zoomTimeInterval = BASETIMEINTERVAL;
            // At the starting zoom of 60 this is 31.476 / (60 / 60) = 31.476 pixels per hour.
            slotHeight = BASESLOTHEIGHT/((double)zoomTimeInterval / BASETIMEINTERVAL);  // convert from per 60 minutes to the normalized value
            DrawTimeIntervalGrid();
            // From here on any zone selection raised through Globals rebuilds every block on the
            // calendar.
            Globals.SelectedZoneChanged += SelectedZoneChanged;
        }
        // Collects the start time inputs of programs A to C from MainWindow, in order:
        // tiProAStartTime1, tiProAStartTime2, tiProAStartTime3, tiProAStartTime4, etc.
        public void setTimeInputList()
        {
            // Each call builds a fresh list, so calling it twice does not add duplicates.
            timeInputList = new List<TimeInput>();

            timeInputList.Add(Globals.MainWindow.tiProAStartTime1);
            timeInputList.Add(Globals.MainWindow.tiProAStartTime2);
            timeInputList.Add(Globals.MainWindow.tiProAStartTime3);
            timeInputList.Add(Globals.MainWindow.tiProAStartTime4);
            timeInputList.Add(Globals.MainWindow.tiProBStartTime1);
            timeInputList.Add(Globals.MainWindow.tiProBStartTime2);
            timeInputList.Add(Globals.MainWindow.tiProBStartTime3);
            timeInputList.Add(Globals.MainWindow.tiProBStartTime4);
            timeInputList.Add(Globals.MainWindow.tiProCStartTime1);
            timeInputList.Add(Globals.MainWindow.tiProCStartTime2);
            timeInputList.Add(Globals.MainWindow.tiProCStartTime3);
            timeInputList.Add(Globals.MainWindow.tiProCStartTime4);
        }
        /// <summary>
        /// The event arguments are not read; any change of selected zone triggers a full redraw.
        /// </summary>
        private void SelectedZoneChanged(SelectedZoneChangedEventArgs e)
        {
            showZoneRectangles();
        }

        /// <summary>
        /// Gives the tooltip label for program index 0, 1 or 2; any other index yields an empty
        /// string, so the tooltip ends with its runtime line.
        /// </summary>
        string getProgramName(int index)
        {
            switch (index)
            {
                case 0: // Program A
                    return "Program A";             
                case 1: // Program B
                    return "Program B";             
                case 2: // Program C
                    return "Program C";             
                default: return "";
            }
        }

        /// <summary>
        /// Builds one block for a scheduled event: the first loop writes the tooltip from the zone
        /// whose Index equals the event's zone number, and the second sizes, colours and places the
        /// button. If no zone in the site matches, the returned button has no tooltip, tag, height,
        /// margin or click handler. The caller decides whether the button is added to a day grid.
        /// </summary>
        public Button createZoneRectangle(ScheduledEvent s)
        {
            Button b = new Button();

            foreach (Zone z in Globals.CurrentSite.ZoneList)
            {
                if (z.Index == s.ZoneIndex)
                {
                    b.ToolTip = String.Format("{0} (Zone {1})\n", z.Name, z.Index);
                    // The product and division are integer arithmetic, so the season-adjusted
                    // runtime is truncated: a runtime of 7 minutes at SeasonAdjust 50 gives 350 /
                    // 100 = 3 minutes.
                    b.ToolTip += String.Format("Runtime: {0} mins\n", z.Runtimes[s.ProgramIndex] * z.SeasonAdjust / 100);
                    b.ToolTip += getProgramName(s.ProgramIndex);
                    break;
                }
            }

            // go through all the zones to find the one this schedule event\object belongs to
            foreach (Zone z in Globals.CurrentSite.ZoneList)
            {
                // pattern to follow when drawing a zone in a program's calendar
                if (z.Index == s.ZoneIndex)
                {
                    // which program should i put it in?
                    // which day of the week? what time interval should it start and end at?
                    // does this time interval override another rectangle?
                    int runtime = z.Runtimes[s.ProgramIndex] * z.SeasonAdjust / 100;
                    // A zone whose adjusted runtime comes out zero or negative still gets a thin
                    // one-minute block instead of a zero-height button.
                    if (runtime <= 0) runtime = 1;  // at least 1 minute, to show

                    // The event's StartTimeIndex picks one entry of this list; only the hour and
                    // minute of that entry are used below.
                    List<DateTime> progStartTimes = Globals.CurrentSite.ProgramList[s.ProgramIndex].StartTimes;

                    // Three parts measured in hours, each scaled by slotHeight: the event's minute
                    // offset, the start hour, and the start minute. Example at 60-minute zoom with
                    // a 6:30 start and an offset of 15 minutes: 31.476 × 0.25 + 31.476 × 6 +
                    // 31.476 × 0.5 = 212.463 pixels, which is 6.75 hours down the column.
                    double verticalOffset = slotHeight * ((double)s.StartTimeOffset / BASETIMEINTERVAL) + slotHeight * progStartTimes[s.StartTimeIndex].Hour + slotHeight * ((double)progStartTimes[s.StartTimeIndex].Minute / BASETIMEINTERVAL);                        

                    // Zone number 0 is black. In the chain below each test n % ZoneIndex == 0 is
                    // true when ZoneIndex divides n, and every smaller divisor was already taken
                    // by an earlier branch, so zone n from 1 to 12 lands in branch n: zone 4 fails
                    // 1 % 4, 2 % 4 and 3 % 4, then matches 4 % 4 == 0. Zones above 12 keep the
                    // default button background.
                    if (s.ZoneIndex == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    }
                    else if ((1 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 209, 134, 41));
                    }
                    else if ((2 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 041, 209, 077));
                    }
                    else if ((3 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 221, 232, 053));
                    }
                    else if ((4 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 058, 058, 058));
                    }
                    else if ((5 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 187, 255, 000));
                    }
                    else if ((6 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 112, 128, 144));
                    }
                    else if ((7 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 238, 130, 238));
                    }
                    else if ((8 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 041, 209, 205));
                    }
                    else if ((9 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 209, 041, 154));
                    }
                    else if ((10 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 156, 209, 041));
                    }
                    else if ((11 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 041, 209, 120));
                    }
                    else if ((12 % s.ZoneIndex) == 0)
                    {
                        b.Background = new SolidColorBrush(Color.FromArgb(255, 041, 066, 209));
                    }

                    // Top alignment makes the top margin an absolute distance from midnight at the
                    // top of the day grid.
                    b.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    // Example at 30-minute zoom, where slotHeight is 62.952: a 30-minute run gives
                    // 62.952 × 30 / 60 = 31.476 pixels, exactly one grid row.
                    b.Height = slotHeight * ((double)runtime / BASETIMEINTERVAL);
                    b.Margin = new Thickness(0, verticalOffset, 0, 0);
                    // The click handler reads the event back from the tag to find the zone.
                    b.Tag = s;

                    b.Click += new RoutedEventHandler(zoneCalDisplay_Click);

                    // Where blocks overlap, higher zone numbers draw on top; showZoneRectangles
                    // lifts the highlighted start time above all of them with 2000.
                    Panel.SetZIndex(b, s.ZoneIndex);
                }
            }
            
            return b;
        }

        /// <summary>
        /// Converts a block click into a zone selection. The zone is taken from position ZoneIndex
        /// - 1 in ZoneList, not found by its Index the way createZoneRectangle does, so this relies
        /// on zone number n sitting at list position n - 1.
        /// </summary>
        void zoneCalDisplay_Click(object sender, RoutedEventArgs e)
        {
            // set the selected zone            
            ScheduledEvent s = (ScheduledEvent)(sender as Button).Tag;
            MainWindow.SetSelectedZone(Globals.CurrentSite.ZoneList[s.ZoneIndex - 1]);
        }          


        /// <summary>
        /// Rebuilds every block on the calendar. For each program it walks the subscribed zones in
        /// subscription order, and for each enabled start time creates a ScheduledEvent and offers
        /// a block to each of the seven days. A day receives the block only if it is not the held
        /// selected day for this exact event, the site restriction lets the day through, and the
        /// program's own schedule type picks the day. globalZoneRuntimeOffset stacks zones so that,
        /// within one start time, each zone begins when the previous one ends.
        /// </summary>
        public void showZoneRectangles()
        {
            // Clearing first keeps blocks from accumulating across redraws, except on the selected
            // day where ClearDays leaves children in place.
            ClearDays();

            // Saved because the loop repoints the global at each program; it is put back after the
            // loop so other readers, ScrollToView among them, see the user's program again.
            Program selectedProgram = Globals.SelectedProgram;
            // One list gathers the events of every program.
            List<ScheduledEvent> se = new List<ScheduledEvent>();

            foreach (Program p in Globals.CurrentSite.ProgramList)
            {                
                // The schedule type, days and interval read further down come from the program
                // being drawn through this global, not from the user's selection.
                Globals.SelectedProgram = p;

                // Example: subscribed zones with adjusted runtimes of 10 and 15 minutes get
                // offsets 0 and 10, and a third zone would start 25 minutes after each start time.
                int globalZoneRuntimeOffset = 0;

                // go through each zone subscribed in this program
                for (int i = 0; i < p.SubscribedZoneList.Count; i++)
                {
                    // The same list is fetched for every zone; it must hold at least
                    // Globals.MaximumStartTime entries for the loop below.
                    List<bool> isStartTimeEnabled = p.IsStartTimeEnabled;

                    // go through all the zones to find the one this schedule event\object belongs to
                    foreach (Zone z in Globals.CurrentSite.ZoneList)
                    {
                        // pattern to follow when drawing a zone in a program's calendar
                        if (z.Index == p.SubscribedZoneList[i])
                        {
                            // which program should i put it in?
                            // which day of the week? what time interval should it start and end at?
                            // does this time interval override another rectangle?


                            for (int x = 0; x < Globals.MaximumStartTime; x++)
                            {
                                // Disabled start times produce no event and no block, but the
                                // running offset is still advanced once the zone's start times are
                                // done.
                                if (isStartTimeEnabled[x] == true)
                                {
                                    // One event per program, zone and enabled start time, carrying
                                    // the minutes this zone waits after the start time.
                                    ScheduledEvent scheduledEvent = new ScheduledEvent(p.SubscribedZoneList[i], p.Index, x, globalZoneRuntimeOffset);
                                    se.Add(scheduledEvent);

                                    #region SetupRectangleButtons

                                    // Matches on program and start time only, so every zone run
                                    // under the highlighted start time is lifted to the front, not
                                    // just the selected zone.
                                    bool atSelectedTimeSlot = false;
                                    if (CurrentlySelectedTimeSlot != null &&
                                        CurrentlySelectedTimeSlot.StartTimeIndex == scheduledEvent.StartTimeIndex &&
                                        CurrentlySelectedTimeSlot.ProgramIndex == scheduledEvent.ProgramIndex)
                                    {
                                        atSelectedTimeSlot = true;
                                    }
                                    // Stricter than the test above: the zone must match too.
                                    // Together with the day check below, this suppresses
                                    // rebuilding the one selected block on the selected day, while
                                    // the same event is still drawn on the other six days.
                                    bool isSelectedDay = true;
                                    if (CurrentlySelectedTimeSlot == null ||
                                            scheduledEvent.ProgramIndex != CurrentlySelectedTimeSlot.ProgramIndex ||
                                            scheduledEvent.StartTimeIndex != CurrentlySelectedTimeSlot.StartTimeIndex ||
                                            scheduledEvent.ZoneIndex != CurrentlySelectedTimeSlot.ZoneIndex)
                                    {
                                        isSelectedDay = false;
                                    }

                                    // These three values describe program p, because
                                    // Globals.SelectedProgram was set to it at the top of the
                                    // program loop.
                                    ScheduleTypes programType = Globals.SelectedProgram.ScheduleType;
                                    ScheduledDays days = Globals.SelectedProgram.ScheduleDays;
                                    int interval = Globals.SelectedProgram.IntervalDays;

                                    // SUNDAY //
                                    if (CurrentlySelectedDay != Sunday || !isSelectedDay)
                                    {
                                        // A day is blocked only when the site restriction is
                                        // Watering Days and lists this day. Every other restriction type
                                        // lets the day through to the odd/even checks below.
                                        if ((Globals.CurrentSite.Restrictions.ScheduleDays & ScheduledDays.Sunday) == 0 || Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.WateringDays || Globals.CurrentSite.Restrictions.ScheduleType == ScheduleTypes.Off)
                                        {
                                            // Under an OddDays site restriction only even dates
                                            // pass here, and under EvenDays the next test lets
                                            // only odd dates pass. Example: if Sunday falls on the
                                            // 14th, an OddDays restriction lets it through and an
                                            // EvenDays restriction blocks it.
                                            if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.OddDays || isEvenDay(DayOfWeek.Sunday))
                                            {
                                                if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.EvenDays || !isEvenDay(DayOfWeek.Sunday))
                                                {
                                                    // Make rectangle for zone on each applicable day
                                                    Button sundayRectangleButton = createZoneRectangle(scheduledEvent);
                                                    // The z-index is raised before the button is offered
                                                    // to the day; it takes effect only if the program
                                                    // check below adds it.
                                                    if (atSelectedTimeSlot)
                                                    {
                                                        Panel.SetZIndex(sundayRectangleButton, 2000);
                                                    }
                                                    // && binds tighter than ||, so Watering Days plus this
                                                    // day's flag is one alternative. The program's own
                                                    // schedule decides whether the block is added. When
                                                    // none match, the button just built is dropped.
                                                    if (programType == ScheduleTypes.WateringDays && (days & ScheduledDays.Sunday) != 0 || (
                                                                 (programType == ScheduleTypes.EvenDays && isEvenDay(DayOfWeek.Sunday)) ||
                                                                 (programType == ScheduleTypes.OddDays && !isEvenDay(DayOfWeek.Sunday)) ||
                                                                 (programType == ScheduleTypes.IntervalDays && isIntervalDay(DayOfWeek.Sunday, interval))))
                                                        Sunday.Children.Add(sundayRectangleButton);
                                                }
                                            }
                                        }
                                    }


                                    // MONDAY //
                                    if (CurrentlySelectedDay != Monday || !isSelectedDay)
                                    {
                                        // Restriction types other than WateringDays, OddDays and
                                        // EvenDays, such as Off or IntervalDays, pass all three
                                        // restriction tests, so the program schedule alone
                                        // decides.
                                        if ((Globals.CurrentSite.Restrictions.ScheduleDays & ScheduledDays.Monday) == 0 || Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.WateringDays || Globals.CurrentSite.Restrictions.ScheduleType == ScheduleTypes.Off)
                                        {
                                            if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.OddDays || isEvenDay(DayOfWeek.Monday))
                                            {
                                                if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.EvenDays || !isEvenDay(DayOfWeek.Monday))
                                                {
                                                    // Make rectangle for zone on each applicable day
                                                    Button mondayRectangleButton = createZoneRectangle(scheduledEvent);
                                                    if (atSelectedTimeSlot)
                                                    {
                                                        Panel.SetZIndex(mondayRectangleButton, 2000);
                                                    }
                                                    // A program whose type is Off, or any type not named
                                                    // here, adds no block to Monday or any other day.
                                                    if (programType == ScheduleTypes.WateringDays && (days & ScheduledDays.Monday) != 0 || (
                                                                   (programType == ScheduleTypes.EvenDays && isEvenDay(DayOfWeek.Monday)) ||
                                                                   (programType == ScheduleTypes.OddDays && !isEvenDay(DayOfWeek.Monday)) ||
                                                                   (programType == ScheduleTypes.IntervalDays && isIntervalDay(DayOfWeek.Monday, interval))))
                                                        Monday.Children.Add(mondayRectangleButton);
                                                }
                                            }
                                        }
                                    }


                                    // TUESDAY //
                                    if (CurrentlySelectedDay != Tuesday || !isSelectedDay)
                                    {
                                        // The Tuesday test mirrors Sunday's, using the Tuesday
                                        // flag and Tuesday's date.
                                        if ((Globals.CurrentSite.Restrictions.ScheduleDays & ScheduledDays.Tuesday) == 0 || Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.WateringDays || Globals.CurrentSite.Restrictions.ScheduleType == ScheduleTypes.Off)
                                        {
                                            if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.OddDays || isEvenDay(DayOfWeek.Tuesday))
                                            {
                                                if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.EvenDays || !isEvenDay(DayOfWeek.Tuesday))
                                                {
                                                    // Make rectangle for zone on each applicable day
                                                    Button tuesdayRectangleButton = createZoneRectangle(scheduledEvent);
                                                    if (atSelectedTimeSlot)
                                                    {
                                                        Panel.SetZIndex(tuesdayRectangleButton, 2000);
                                                    }
                                                    // Example: a WateringDays program with the Tuesday
                                                    // and Thursday flags set gets blocks on those two
                                                    // columns only, provided the site restriction passes
                                                    // them.
                                                    if (programType == ScheduleTypes.WateringDays && (days & ScheduledDays.Tuesday) != 0 || (
                                                                   (programType == ScheduleTypes.EvenDays && isEvenDay(DayOfWeek.Tuesday)) ||
                                                                   (programType == ScheduleTypes.OddDays && !isEvenDay(DayOfWeek.Tuesday)) ||
                                                                   (programType == ScheduleTypes.IntervalDays && isIntervalDay(DayOfWeek.Tuesday, interval))))
                                                        Tuesday.Children.Add(tuesdayRectangleButton);
                                                }
                                            }
                                        }
                                    }


                                    // WEDNESDAY //
                                    if (CurrentlySelectedDay != Wednesday || !isSelectedDay)
                                    {
                                        if ((Globals.CurrentSite.Restrictions.ScheduleDays & ScheduledDays.Wednesday) == 0 || Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.WateringDays || Globals.CurrentSite.Restrictions.ScheduleType == ScheduleTypes.Off)
                                        {
                                            if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.OddDays || isEvenDay(DayOfWeek.Wednesday))
                                            {
                                                // Example: if Wednesday is the 17th, an EvenDays
                                                // site restriction lets it through because 17 is
                                                // odd, and an EvenDays program would then still add
                                                // nothing since it needs an even date.
                                                if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.EvenDays || !isEvenDay(DayOfWeek.Wednesday))
                                                {
                                                    // Make rectangle for zone on each applicable day
                                                    Button wednesdayRectangleButton = createZoneRectangle(scheduledEvent);
                                                    if (atSelectedTimeSlot)
                                                    {
                                                        Panel.SetZIndex(wednesdayRectangleButton, 2000);
                                                    }
                                                    // For EvenDays and OddDays programs the parity is
                                                    // that of the day-of-month of this column's date in
                                                    // the displayed week.
                                                    if (programType == ScheduleTypes.WateringDays && (days & ScheduledDays.Wednesday) != 0 || (
                                                                   (programType == ScheduleTypes.EvenDays && isEvenDay(DayOfWeek.Wednesday)) ||
                                                                   (programType == ScheduleTypes.OddDays && !isEvenDay(DayOfWeek.Wednesday)) ||
                                                                   (programType == ScheduleTypes.IntervalDays && isIntervalDay(DayOfWeek.Wednesday, interval))))
                                                        Wednesday.Children.Add(wednesdayRectangleButton);
                                                }
                                            }
                                        }
                                    }


                                    // THURSDAY //
                                    if (CurrentlySelectedDay != Thursday || !isSelectedDay)
                                    {
                                        if ((Globals.CurrentSite.Restrictions.ScheduleDays & ScheduledDays.Thursday) == 0 || Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.WateringDays || Globals.CurrentSite.Restrictions.ScheduleType == ScheduleTypes.Off)
                                        {
                                            if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.OddDays || isEvenDay(DayOfWeek.Thursday))
                                            {
                                                if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.EvenDays || !isEvenDay(DayOfWeek.Thursday))
                                                {
                                                    // Make rectangle for zone on each applicable day
                                                    Button thursdayRectangleButton = new Button();
                                                    // Whatever button the previous line built is
                                                    // replaced by the one createZoneRectangle returns.
                                                    thursdayRectangleButton = createZoneRectangle(scheduledEvent);
                                                    if (atSelectedTimeSlot)
                                                    {
                                                        Panel.SetZIndex(thursdayRectangleButton, 2000);
                                                    }
                                                    // Example for IntervalDays with an interval of 3: if
                                                    // today is Wednesday the 17th, Thursday is 1 day
                                                    // away and gets no block, while Saturday, 3 days
                                                    // away, does.
                                                    if (programType == ScheduleTypes.WateringDays && (days & ScheduledDays.Thursday) != 0 || (
                                                                   (programType == ScheduleTypes.EvenDays && isEvenDay(DayOfWeek.Thursday)) ||
                                                                   (programType == ScheduleTypes.OddDays && !isEvenDay(DayOfWeek.Thursday)) ||
                                                                   (programType == ScheduleTypes.IntervalDays && isIntervalDay(DayOfWeek.Thursday, interval))))
                                                        Thursday.Children.Add(thursdayRectangleButton);
                                                }
                                            }
                                        }
                                    }


                                    // FRIDAY //
                                    if (CurrentlySelectedDay != Friday || !isSelectedDay)
                                    {
                                        if ((Globals.CurrentSite.Restrictions.ScheduleDays & ScheduledDays.Friday) == 0 || Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.WateringDays || Globals.CurrentSite.Restrictions.ScheduleType == ScheduleTypes.Off)
                                        {
                                            if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.OddDays || isEvenDay(DayOfWeek.Friday))
                                            {
                                                // For Friday, as for the other days, the restriction
                                                // checks run before a button is created, so a
                                                // restricted day builds nothing at all.
                                                if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.EvenDays || !isEvenDay(DayOfWeek.Friday))
                                                {
                                                    // Make rectangle for zone on each applicable day
                                                    Button fridayRectangleButton = createZoneRectangle(scheduledEvent);
                                                    if (atSelectedTimeSlot)
                                                    {
                                                        Panel.SetZIndex(fridayRectangleButton, 2000);
                                                    }
                                                    // A button that reaches this test but fails it is
                                                    // simply not attached to any grid.
                                                    if (programType == ScheduleTypes.WateringDays && (days & ScheduledDays.Friday) != 0 || (
                                                                   (programType == ScheduleTypes.EvenDays && isEvenDay(DayOfWeek.Friday)) ||
                                                                   (programType == ScheduleTypes.OddDays && !isEvenDay(DayOfWeek.Friday)) ||
                                                                   (programType == ScheduleTypes.IntervalDays && isIntervalDay(DayOfWeek.Friday, interval))))
                                                        Friday.Children.Add(fridayRectangleButton);
                                                }
                                            }
                                        }
                                    }


                                    // SATURDAY //
                                    if (CurrentlySelectedDay != Saturday || !isSelectedDay)
                                    {
                                        if ((Globals.CurrentSite.Restrictions.ScheduleDays & ScheduledDays.Saturday) == 0 || Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.WateringDays || Globals.CurrentSite.Restrictions.ScheduleType == ScheduleTypes.Off)
                                        {
                                            if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.OddDays || isEvenDay(DayOfWeek.Saturday))
                                            {
                                                // Saturday and Sunday belong to the same displayed
                                                // week, with Sunday first, because isEvenDay counts
                                                // from the Sunday before m_weekspan.
                                                if (Globals.CurrentSite.Restrictions.ScheduleType != ScheduleTypes.EvenDays || !isEvenDay(DayOfWeek.Saturday))
                                                {
                                                    // Make rectangle for zone on each applicable day
                                                    Button saturdayRectangleButton = createZoneRectangle(scheduledEvent);
                                                    if (atSelectedTimeSlot)
                                                    {
                                                        Panel.SetZIndex(saturdayRectangleButton, 2000);
                                                    }
                                                    // The same four schedule types as the other days,
                                                    // checked against Saturday's flag and date.
                                                    if (programType == ScheduleTypes.WateringDays && (days & ScheduledDays.Saturday) != 0 || (
                                                                   (programType == ScheduleTypes.EvenDays && isEvenDay(DayOfWeek.Saturday)) ||
                                                                   (programType == ScheduleTypes.OddDays && !isEvenDay(DayOfWeek.Saturday)) ||
                                                                   (programType == ScheduleTypes.IntervalDays && isIntervalDay(DayOfWeek.Saturday, interval))))
                                                        Saturday.Children.Add(saturdayRectangleButton);
                                                }
                                            }
                                        }
                                    }

                                    #endregion // SetupRectangleButtons
                                }

                                // Assigned on every start-time pass; the list is shared by all
                                // programs, so once the loops finish the site holds the events of
                                // every program that had a subscribed zone.
                                Globals.CurrentSite.ScheduledEvents = se;
                            }

                            // Added once per matching zone after all its start times, so the next
                            // subscribed zone in this program starts after this one's adjusted
                            // runtime.
                            globalZoneRuntimeOffset += z.Runtimes[p.Index] * z.SeasonAdjust / 100;
                        }
                    }
                }
            }

            // Restores the user's program so the global reflects the UI selection again after
            // drawing.
            Globals.SelectedProgram = selectedProgram;

        }
        /// <summary>
        /// Puts the calendar straight into 10-minute zoom and redraws, in the same grid, blocks,
        /// scroll order the zoom buttons use.
        /// </summary>
        public void zoomETSchedule()
        {
            // This jumps straight to 10 minutes, where both zoom buttons are enabled.
            zoomTimeInterval = 10;
            // From 10 minutes the zoom-in handler can go to 5 and the zoom-out handler to 30, so
            // both buttons are made usable.
            btnZoomIn.IsEnabled = true;
            btnZoomOut.IsEnabled = true;
            DrawTimeIntervalGrid();
            showZoneRectangles();
            ScrollToView();
        }

        /// <summary>
        /// Empties the seven day grids before a redraw. Any grid that is not CurrentlySelectedDay
        /// loses all its children. On the selected day, when a time slot is selected, every child
        /// except currentRectangleButton is removed. When no time slot is selected, the selected
        /// day's children are left as they are. A null CurrentlySelectedDay matches no grid, so all
        /// seven are cleared.
        /// </summary>
        private void ClearDays()
        {
            if (CurrentlySelectedDay != Sunday)
            {
                Sunday.Children.Clear();
            }
            else if (CurrentlySelectedTimeSlot != null)
            {
                // Walking backwards means a removal only shifts children that have already been
                // visited.
                for (int i = Sunday.Children.Count - 1; i >= 0; i--)
                {
                    Button rect = Sunday.Children[i] as Button;
                    if (rect != currentRectangleButton)
                        Sunday.Children.Remove(rect);
                }
            }

            // The same keep-or-clear rule for Monday.
            if (CurrentlySelectedDay != Monday)
            {
                Monday.Children.Clear();
            }
            else if (CurrentlySelectedTimeSlot != null)
            {
                for (int i = Monday.Children.Count - 1; i >= 0; i--)
                {
                    Button rect = Monday.Children[i] as Button;
                    if (rect != currentRectangleButton)
                        Monday.Children.Remove(rect);
                }
            }

            // The same keep-or-clear rule for Tuesday.
            if (CurrentlySelectedDay != Tuesday)
            {
                Tuesday.Children.Clear();
            }
            else if (CurrentlySelectedTimeSlot != null)
            {
                for (int i = Tuesday.Children.Count - 1; i >= 0; i--)
                {
                    Button rect = Tuesday.Children[i] as Button;
                    if (rect != currentRectangleButton)
                        Tuesday.Children.Remove(rect);
                }
            }

            // The same keep-or-clear rule for Wednesday.
            if (CurrentlySelectedDay != Wednesday)
            {
                Wednesday.Children.Clear();
            }
            else if (CurrentlySelectedTimeSlot != null)
            {
                for (int i = Wednesday.Children.Count - 1; i >= 0; i--)
                {
                    Button rect = Wednesday.Children[i] as Button;
                    if (rect != currentRectangleButton)
                        Wednesday.Children.Remove(rect);
                }
            }

            // The same keep-or-clear rule for Thursday.
            if (CurrentlySelectedDay != Thursday)
            {
                Thursday.Children.Clear();
            }
            else if (CurrentlySelectedTimeSlot != null)
            {
                for (int i = Thursday.Children.Count - 1; i >= 0; i--)
                {
                    Button rect = Thursday.Children[i] as Button;
                    if (rect != currentRectangleButton)
                        Thursday.Children.Remove(rect);
                }
            }

            // The same keep-or-clear rule for Friday.
            if (CurrentlySelectedDay != Friday)
            {
                Friday.Children.Clear();
            }
            else if (CurrentlySelectedTimeSlot != null)
            {
                for (int i = Friday.Children.Count - 1; i >= 0; i--)
                {
                    Button rect = Friday.Children[i] as Button;
                    if (rect != currentRectangleButton)
                        Friday.Children.Remove(rect);
                }
            }

            // The same keep-or-clear rule for Saturday.
            if (CurrentlySelectedDay != Saturday)
            {
                Saturday.Children.Clear();
            }
            else if (CurrentlySelectedTimeSlot != null)
            {
                for (int i = Saturday.Children.Count - 1; i >= 0; i--)
                {
                    Button rect = Saturday.Children[i] as Button;
                    if (rect != currentRectangleButton)
                        Saturday.Children.Remove(rect);
                }
            }         
        }

        /// <summary>
        /// Steps the zoom 60 → 30 → 10 → 5. Zoom-out is enabled when leaving 60, and zoom-in is
        /// disabled on reaching 5. Any other value is left unchanged, but the calendar is still
        /// redrawn.
        /// </summary>
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            switch (zoomTimeInterval)
            {
                case 60: // at 1 hour per time slot
                    {
                        btnZoomOut.IsEnabled = true;
                        zoomTimeInterval = 30;  // 30 minute per time slot
                        break;
                    }
                case 30:  // at 30 minutes per time slot
                    {
                        zoomTimeInterval = 10;  // 10 minutes per time slot                        
                        break;
                    }
                case 10: // at 10 minutes per time slot
                    {
                        btnZoomIn.IsEnabled = false;
                        zoomTimeInterval = 5;   // 5 minutes per time slot
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            // The grid must be rebuilt first because it recomputes slotHeight, which
            // showZoneRectangles and ScrollToView both read.
            DrawTimeIntervalGrid();
            showZoneRectangles();
            ScrollToView();
        }

        /// <summary>
        /// Steps the zoom back 5 → 10 → 30 → 60, re-enabling zoom-in when leaving 5 and disabling
        /// zoom-out on reaching 60.
        /// </summary>
        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            switch (zoomTimeInterval)
            {
                case 5: // at 5 minutes per timeslot
                    {
                        btnZoomIn.IsEnabled = true;
                        zoomTimeInterval = 10;  // 10 minutes per time slot
                        break;
                    }
                case 10:  // at 10 minutes per time slot
                    {
                        zoomTimeInterval = 30;  // 30 minutes per time slot
                        break;
                    }
                case 30: // at 30 minutes per time slot
                    {
                        btnZoomOut.IsEnabled = false;
                        zoomTimeInterval = 60;  // 60 minutes per time slot
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            DrawTimeIntervalGrid();
            showZoneRectangles();
            ScrollToView();
        }

        /// <summary>
        /// Rebuilds the left-hand time labels and the striped background for one full day at the
        /// current zoom, and sets slotHeight to match.
        /// </summary>
        private void DrawTimeIntervalGrid()
        {            
            // Pixels per hour equals the row height times rows per hour: at 10-minute zoom this is
            // 31.476 / (10 / 60) = 188.856.
            slotHeight = BASESLOTHEIGHT/((double)zoomTimeInterval/BASETIMEINTERVAL);
            // The height is accumulated row by row below, so it must start from zero on every
            // redraw.
            intervalGrid.Height = 0;// reset height
            intervalGrid.Children.Clear();
            timeCanvas.Children.Clear();
        
            // Midnight today is used only as a clock for the labels; the date part is never shown.
            DateTime time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            // Row count for 24 hours: 24 at 60 minutes, 48 at 30, 144 at 10 and 288 at 5.
            int slotCount = 24 * BASETIMEINTERVAL / zoomTimeInterval;  // one full day
            SolidColorBrush grayBrush = new SolidColorBrush(Color.FromArgb(75, 102, 0, 0));
            SolidColorBrush blackBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

            for (int i = 0; i < slotCount; i++)
            {
                Rectangle rect = new Rectangle();                
                rect.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                rect.Height = BASESLOTHEIGHT;
                rect.Fill = grayBrush;
                rect.Stroke = blackBrush;
                rect.StrokeThickness = 0;
                // Even rows are fully opaque and odd rows are faint, giving alternating stripes.
                rect.Opacity = i % 2 == 0 ? 1 : 0.195F;
                // Rows are stacked by top margin at fixed 31.476-pixel steps; at 5-minute zoom the
                // last of 288 rows starts at 9033.612 pixels.
                rect.Margin = new Thickness(0, BASESLOTHEIGHT * i, 0, 0);

                TextBlock txt = new TextBlock();
                txt.Foreground = System.Windows.Media.Brushes.Black;
                // A 12-hour clock label, so the first two rows at 30-minute zoom read 12:00 AM and
                // 12:30 AM.
                txt.Text = time.ToString("hh:mm tt");
                txt.Width = 51.264F;
                txt.Height = BASESLOTHEIGHT;
                // Each label is nudged 8 pixels right and down from the top of its row.
                txt.Margin = new Thickness(8, 8 + BASESLOTHEIGHT * i, 0, 0);

                intervalGrid.Height += rect.Height;
                intervalGrid.Children.Add(rect);
                timeCanvas.Children.Add(txt);

                time = time.AddMinutes(zoomTimeInterval);
            }                       

            // The day columns are given the full grid height so that block offsets from midnight
            // line up with the rows.
            uniformGridSchedule.Height = intervalGrid.Height;        
        }

        /// <summary>
        /// Scrolls the schedule so the earliest enabled start time of the selected program is
        /// visible. It does nothing if that program has no subscribed zones or a block button is
        /// held, and it does not scroll when the target is already on screen.
        /// </summary>
        private void ScrollToView()
        {
            if (Globals.SelectedProgram.SubscribedZoneList.Count == 0 || currentRectangleButton != null)
                return;

            double minOffset = double.MaxValue;

            for (int x = 0; x < Globals.SelectedProgram.StartTimes.Count; x++)
                if (Globals.SelectedProgram.IsStartTimeEnabled[x])
                    minOffset = Math.Min((Globals.SelectedProgram.StartTimes[x].Hour + (double)Globals.SelectedProgram.StartTimes[x].Minute / BASETIMEINTERVAL) * slotHeight, minOffset);

            // Still at the sentinel when no start time is enabled, so there is nowhere to scroll.
            if (minOffset != double.MaxValue)
            {
                // Scrolls only when the target lies above the visible area or below its bottom
                // edge.
                if (minOffset < ScrollSchedule.VerticalOffset || minOffset > ScrollSchedule.VerticalOffset + ScrollSchedule.ActualHeight)
                {
                    ScrollSchedule.ScrollToVerticalOffset(minOffset);
                }
            }
        }

       /// <summary>
       /// Reports whether the given weekday of the displayed week falls on an even day of the
       /// month. Example: with m_weekspan on Wednesday the 17th, DayOfWeek is 3, so Sunday is the
       /// 14th and Friday the 19th, which is odd. Parity follows the day of the month, so across a
       /// month end two consecutive days such as the 31st and the 1st are both odd.
       /// </summary>
       private bool isEvenDay(DayOfWeek dayOfWeek)
        {
            int diffOfDays = (int)m_weekspan.DayOfWeek;
            DateTime curDateOfWeek = m_weekspan.AddDays(-diffOfDays);     // give the SUNDAY of the current week
            DateTime day = curDateOfWeek.AddDays((int)dayOfWeek);

            if ((day.Date.Day % 2) == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when the given weekday of the displayed week lies a whole multiple of intervalDays
        /// away from today, in either direction. Example with today Wednesday the 17th and an
        /// interval of 3: Sunday the 14th is 3 days back and matches, Saturday the 20th is 3 ahead
        /// and matches, Monday the 15th is 2 back and does not.
        /// </summary>
        private bool isIntervalDay(DayOfWeek dayOfWeek, int intervalDays)
        {
            int diffOfDays = (int)m_weekspan.DayOfWeek;
            DateTime curDateOfWeek = m_weekspan.AddDays(-diffOfDays);     // give the SUNDAY of the current week
            DateTime day = curDateOfWeek.AddDays((int)dayOfWeek);

            // Dates are compared without their time of day, so the time stored in m_weekspan and
            // in the current clock does not affect the day count.
            TimeSpan diffFromToday = day.Date - DateTime.Now.Date;

            // The arithmetic is done in double, so an interval of 0 gives NaN instead of throwing,
            // and every day then returns false.
            return (Math.Abs(diffFromToday.TotalDays) % intervalDays) == 0;

        }

    }
}
