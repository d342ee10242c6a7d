/*
 * Prints the current site's schedule with Windows Forms printing, through a page setup dialog and
 * a preview dialog that share one PrintDocument. Each print or preview run raises BeginPrint,
 * which names the document and resets the printed-line count. PrintPage is then raised once per
 * page. Each time, it rebuilds the whole printout text from Globals.CurrentSite, skips the lines
 * earlier pages drew, draws what fits within the margins and asks for another page while lines
 * remain. PrintedLineCount is the only state carried from page to page.
 */
using Welnedor.DataStructures;
using Welnedor.Messaging;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace Welnedor
{
    class SchedulePrintManager
    {
        /// <summary>
        /// All three dialogs are given the single PrintingDocument below, so margins chosen in page
        /// setup apply to the preview and to printing.
        /// </summary>
        PrintDialog PrintingDialog;
        PrintDocument PrintingDocument;
        PageSetupDialog PageSetup;
        PrintPreviewDialog PrintingPreview;
        // How many lines of the printout the pages so far have printed.
        int PrintedLineCount;

        /// <summary>
        /// Builds the dialogs and hooks the document's events; the print-page handler is the only
        /// place output is drawn.
        /// </summary>
        public SchedulePrintManager()
        {
            PrintingDialog = new PrintDialog();
            PrintingDocument = new PrintDocument();
            PageSetup = new PageSetupDialog();
            PrintingPreview = new PrintPreviewDialog();

            PrintingDialog.Document = this.PrintingDocument;
            this.PrintingDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.PrintingDocument_BeginPrint);
            this.PrintingDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.PrintingDocument_PrintPage);

            PageSetup.Document = this.PrintingDocument;

            // Preview window layout; it stays hidden until ShowPrintPreview opens it modally.
            this.PrintingPreview.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.PrintingPreview.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.PrintingPreview.ClientSize = new System.Drawing.Size(400, 300);
            this.PrintingPreview.Document = this.PrintingDocument;
            this.PrintingPreview.Enabled = true;
            this.PrintingPreview.Location = new System.Drawing.Point(88, 116);
            this.PrintingPreview.MaximumSize = new System.Drawing.Size(0, 0);
            this.PrintingPreview.Name = "PrintingPreview";
            this.PrintingPreview.Opacity = 1;
            this.PrintingPreview.TransparencyKey = System.Drawing.Color.Empty;
            this.PrintingPreview.Visible = false;
        }

        /// <summary>
        /// Failures while showing the dialog are reported to the user through ValnetraMessage
        /// rather than thrown to the caller.
        /// </summary>
        public void ShowPageSetupDialog()
        {
            try
            {
                this.PageSetup.ShowDialog();
            }
            catch (Exception e)
            {
                ValnetraMessage.ShowError(e.Message);
            }
        }

        /// <summary>
        /// The preview renders by running the document's print events, so BeginPrint and PrintPage
        /// run here too; any exception becomes an error message.
        /// </summary>
        public void ShowPrintPreview()
        {
            try
            {
                this.PrintingPreview.ShowDialog();
            }
            catch (Exception e)
            {
                ValnetraMessage.ShowError(e.Message);
            }
        }

        private void PrintingDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // The full list is rebuilt on every page call, and PrintedLineCount indexes into it,
            // so each call must produce the same lines in the same order.
            List<String> PrintedOutput = new List<string>();

            PrintedOutput.Add(String.Format("{0}", DateTime.Now));
            PrintedOutput.Add(" ");

            PrintedOutput.Add(String.Format("Schedule Name: {0}", Globals.CurrentSite.Name));
            PrintedOutput.Add(String.Format("Path: {0}", Globals.CurrentSite.FileName));

            PrintedOutput.Add(" ");

            // This first pass only decides between "None" and a header; it leaves both loops at
            // the first enabled start time found.
            bool HasEvents = false;

            for(int i = 0; i < Globals.CurrentSite.ProgramList.Count; i++)
            {
                for (int j = 0; j < Globals.CurrentSite.ProgramList[i].IsStartTimeEnabled.Count; j++)
                {
                    if (Globals.CurrentSite.ProgramList[i].IsStartTimeEnabled[j] == true)
                    {
                        HasEvents = true;
                        break;
                    }
                }

                if (HasEvents == true)
                    break;
            }

            if (HasEvents == false)
            {
                PrintedOutput.Add("Scheduled Events: None");
            }
            else
            {
                PrintedOutput.Add("Scheduled Events:");

                for (int i = 0; i < Globals.CurrentSite.ProgramList.Count; i++)
                {
                    int TimeCount = 0;
                    Program ThisProgram = Globals.CurrentSite.ProgramList[i];

                    for (int j = 0; j < ThisProgram.IsStartTimeEnabled.Count; j++)
                    {
                        if (ThisProgram.IsStartTimeEnabled[j] == true)
                            TimeCount++;
                    }

                    // Programs without an enabled start time are left out of the printout.
                    if (TimeCount <= 0)
                        continue;

                    // ThisProgram.Index picks the letter: 0 gives A, 2 gives C.
                    string[] ProgramName = { "A", "B", "C" };

                    PrintedOutput.Add(" ");
                    // The plural suffix depends on the enabled count, e.g. two enabled times print
                    // "following times:".
                    PrintedOutput.Add(String.Format("Program {0} starts at the following time{1}:", ProgramName[ThisProgram.Index], TimeCount > 1 ? "s" : String.Empty));

                    int ShownTimeCount = 0;

                    for (int j = 0; j < ThisProgram.IsStartTimeEnabled.Count; j++)
                    {
                        if (ThisProgram.IsStartTimeEnabled[j] == true)
                        {
                            // Numbering counts enabled entries only, so times enabled at slots 0
                            // and 2 print as 1) and 2).
                            PrintedOutput.Add(String.Format("   {0}) {1}", ++ShownTimeCount, ThisProgram.StartTimes[j]));
                        }
                    }

                    PrintedOutput.Add(" ");

                    StringBuilder TextObject = new StringBuilder();
                    TextObject.Append("   Schedule Type: ");

                    switch (ThisProgram.ScheduleType)
                    {
                        case ScheduleTypes.EvenDays:

                            TextObject.Append("Even days");
                            break;

                        case ScheduleTypes.OddDays:

                            TextObject.Append("Odd days");
                            break;

                        case ScheduleTypes.IntervalDays:

                            // An interval of 3 prints "Every 3 day(s)"; 1 or less prints "Every
                            // day".
                            if (ThisProgram.IntervalDays > 1)
                                TextObject.Append(String.Format("Every {0} day(s)", ThisProgram.IntervalDays));
                            else
                                TextObject.Append("Every day");
                            break;

                        case ScheduleTypes.WateringDays:

                            // Each selected day flag adds its abbreviation in Sunday-to-Saturday
                            // order, e.g. Monday and Thursday give "Mon Thu ".
                            ScheduledDays ThisProgramSchedule = ThisProgram.ScheduleDays;

                            if ((ThisProgramSchedule & ScheduledDays.Sunday) != 0)
                            {
                                TextObject.Append("Sun ");
                            }
                            if ((ThisProgramSchedule & ScheduledDays.Monday) != 0)
                            {
                                TextObject.Append("Mon ");
                            }
                            if ((ThisProgramSchedule & ScheduledDays.Tuesday) != 0)
                            {
                                TextObject.Append("Tue ");
                            }
                            if ((ThisProgramSchedule & ScheduledDays.Wednesday) != 0)
                            {
                                TextObject.Append("Wed ");
                            }
                            if ((ThisProgramSchedule & ScheduledDays.Thursday) != 0)
                            {
                                TextObject.Append("Thu ");
                            }
                            if ((ThisProgramSchedule & ScheduledDays.Friday) != 0)
                            {
                                TextObject.Append("Fri ");
                            }
                            if ((ThisProgramSchedule & ScheduledDays.Saturday) != 0)
                            {
                                TextObject.Append("Sat ");
                            }

                            break;
                    }
                    PrintedOutput.Add(TextObject.ToString());

                    PrintedOutput.Add(" ");
                    TextObject = new StringBuilder();
                    TextObject.Append("   Zones: ");

                    // The counter is reused here to put a comma before every zone but the first,
                    // e.g. "Zones: 1, 4".
                    ShownTimeCount = 0;
                    for (int j = 0; j < ThisProgram.SubscribedZoneList.Count; j++)
                    {
                        if (ShownTimeCount > 0)
                            TextObject.Append(", ");

                        TextObject.Append(String.Format("{0}", ThisProgram.SubscribedZoneList[j]));
                        ShownTimeCount++;
                    }

                    PrintedOutput.Add(TextObject.ToString());

                    // Zone numbers are 1-based, hence the -1 into ZoneList, and each zone's
                    // Runtimes is indexed by this program's position i in ProgramList; a runtime
                    // of 1 prints "minute", 2 prints "minutes".
                    for(int j = 0; j < ThisProgram.SubscribedZoneList.Count; j++)
                        PrintedOutput.Add(String.Format("      Zone #{0}: {1} minute{2} @ {3}%", ThisProgram.SubscribedZoneList[j], Globals.CurrentSite.ZoneList[ThisProgram.SubscribedZoneList[j]-1].Runtimes[i], 
                            Globals.CurrentSite.ZoneList[ThisProgram.SubscribedZoneList[j] - 1].Runtimes[i] > 1 ? "s" : String.Empty, Globals.CurrentSite.ZoneList[ThisProgram.SubscribedZoneList[j] - 1].SeasonAdjust));
                }
            }

            // Lines are stacked from the top margin downward, starting with the first line no
            // earlier page printed. Each line advances by its measured height, so a line that
            // wraps pushes the following lines down.
            float yPos = e.MarginBounds.Top;
            bool PageFull = false;
            FontFamily PrintFontFamily = new FontFamily("Courier New");
            System.Drawing.Font PrintFont = new System.Drawing.Font(PrintFontFamily, 10, System.Drawing.FontStyle.Regular);

            // ToList turns the remaining lines into a List so ForEach can walk them.
            PrintedOutput.Skip(PrintedLineCount).ToList().ForEach(delegate(String Line)
            {
                System.Drawing.StringFormat SF = new System.Drawing.StringFormat(StringFormat.GenericTypographic);

                SF.Alignment = System.Drawing.StringAlignment.Near;
                SF.LineAlignment = System.Drawing.StringAlignment.Near;
                SF.FormatFlags = System.Drawing.StringFormatFlags.LineLimit;
                SF.Trimming = System.Drawing.StringTrimming.Word;

                // The measured height is bounded by the margin width, so a long line that wraps
                // reports the height of all its wrapped rows.
                System.Drawing.SizeF s = e.Graphics.MeasureString(Line, PrintFont, new System.Drawing.SizeF(e.MarginBounds.Size.Width, e.MarginBounds.Size.Height), SF);
                // A line that would cross the bottom margin goes, with every line after it, to the
                // next page.
                PageFull = PageFull || (yPos > e.MarginBounds.Top && yPos + s.Height > e.MarginBounds.Bottom);
                if (!PageFull)
                {
                    e.Graphics.DrawString(Line, PrintFont, System.Drawing.Brushes.Black, new RectangleF(e.MarginBounds.Left, yPos, e.MarginBounds.Size.Width, e.MarginBounds.Size.Height), SF);
                    PrintedLineCount++;
                }
                SF.Dispose();

                // yPos still advances for skipped lines, but once PageFull is set it has no
                // effect.
                yPos += s.Height;
            });
            PrintFont.Dispose();
            PrintFontFamily.Dispose();

            // Another page is requested while lines remain to be printed.
            e.HasMorePages = PrintedLineCount < PrintedOutput.Count;
        }

        /// <summary>
        /// Runs at the start of every print or preview job, before the first PrintPage.
        /// </summary>
        private void PrintingDocument_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            // The job takes the current site's name as its document name.
            PrintingDocument.DocumentName = Globals.CurrentSite.Name;
            // Without this reset, a second preview or print would start where the previous run
            // stopped and could print nothing.
            PrintedLineCount = 0;
        }

    }
}
