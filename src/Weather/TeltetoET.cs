/*
 * Fetches evapotranspiration scheduling parameters for the current site from a web service and
 * stores them on the shared site object. getMaxET shows a wait dialog, looks the zip code up in a
 * CSV resource, and starts an asynchronous service call with columns 0, 3 and 4 of the matching
 * row. The completion handler closes the dialog, reads sixteen numbers by position from the
 * result's data elements, and triggers the main window's calculation and display. On failure it
 * offers a retry that restarts getMaxET. parseCSV is public and also used for lookups elsewhere.
 */
using System;
using Welnedor.com.velrelix.weather;
using Welnedor.Messaging;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;


namespace Welnedor.Weather
{
    class TeltetoET
    {
        public int maximumET;
        /// <summary>
        /// These are fields so that the completion handler can close the wait dialog opened in
        /// getMaxET.
        /// </summary>
        ECXTRAMessageDialog waitMessage;
        ECXTRAMessageDialog errorMessage;

        public void getMaxET()
        {
            waitMessage = new ECXTRAMessageDialog(MessageType.Information, "Retrieving ET information", "Please wait while the software retrieves your weather information.");
            waitMessage.Show();
            using (TeltetoWebservice server = new TeltetoWebservice())
            {

                // This stores the searching result. 
                List<string[]> zipCodeList;

                // In effect, the text box contents are always used, since the else branch runs
                // only when both strings are equal.
                if (Globals.CurrentSite.LocationName != Globals.MainWindow.tbZipCode.Text)
                {
                    zipCodeList = parseCSV(Globals.MainWindow.tbZipCode.Text);
                }
                else
                {
                    zipCodeList = parseCSV(Globals.CurrentSite.LocationName);
                }

                // An empty list means no CSV row matched or parseCSV hit an error, because
                // parseCSV swallows its own exceptions.
                if (zipCodeList.Count > 0)
                {
                    // Get the values we want.
                    try
                    {

                        // The handler is attached to a fresh service instance on each call, so
                        // retries do not stack subscriptions.
                        server.EcxtraCompleted += new EcxtraCompletedEventHandler(server_EcxtraCompleted);
                        // Columns 3 and 4 arrive with their quotes already stripped by parseCSV.
                        // If the row has fewer than five columns, this indexing throws and the
                        // catch below reports it.
                        server.EcxtraAsync(zipCodeList[0][0], zipCodeList[0][3], zipCodeList[0][4]);

                    }
                    catch (Exception e)
                    {
                        // If starting the call fails, the wait dialog is closed and the full
                        // exception text is shown.
                        waitMessage.Close();
                        errorMessage = new ECXTRAMessageDialog(MessageType.Error, "Cannot retrieve information", e.ToString());
                        errorMessage.Show();
                    }
                }
                else
                {
                    waitMessage.Close();
                    errorMessage = new ECXTRAMessageDialog(MessageType.Error, "Zip code not found", "The zip code enter was not found. Please verify that it is correct.");
                    errorMessage.Show();
                }
            }
        }
        void server_EcxtraCompleted(object sender, EcxtraCompletedEventArgs e)
        {
            
            // The dialog is closed before parsing, so it goes away on both the success path and
            // the failure path.
            waitMessage.Close();
                try
                {
                    XmlDocument xdoc = new XmlDocument();
                    // A null resolver keeps the document from fetching external resources while it
                    // loads.
                    xdoc.XmlResolver = null;
                    
                    // Only the inner content of the result node is reparsed, so that content must
                    // form a single-root XML document or LoadXml throws.
                    xdoc.LoadXml(e.Result.InnerXml);
                    // Index 0 is skipped, and values come by position from indexes 1 through 16. A
                    // result with fewer than 17 data elements throws partway and falls to the
                    // retry prompt.
                    XmlNode node1 = xdoc.GetElementsByTagName("data")[1];
                    // The invariant culture makes "0.25" parse the same under any regional
                    // setting.
                    Globals.CurrentSite.Intercept = double.Parse(getETValue(node1.OuterXml), CultureInfo.InvariantCulture);


                    XmlNode node2 = xdoc.GetElementsByTagName("data")[2];
                    Globals.CurrentSite.Slope = double.Parse(getETValue(node2.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node3 = xdoc.GetElementsByTagName("data")[3];
                    Globals.CurrentSite.EvapAmp1 = double.Parse(getETValue(node3.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node4 = xdoc.GetElementsByTagName("data")[4];
                    Globals.CurrentSite.EvapAng1 = double.Parse(getETValue(node4.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node5 = xdoc.GetElementsByTagName("data")[5];
                    Globals.CurrentSite.EvapAmp2 = double.Parse(getETValue(node5.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node6 = xdoc.GetElementsByTagName("data")[6];
                    Globals.CurrentSite.EvapAng2 = double.Parse(getETValue(node6.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node7 = xdoc.GetElementsByTagName("data")[7];
                    Globals.CurrentSite.EvapAmp3 = double.Parse(getETValue(node7.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node8 = xdoc.GetElementsByTagName("data")[8];
                    Globals.CurrentSite.EvapAng3 = double.Parse(getETValue(node8.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node9 = xdoc.GetElementsByTagName("data")[9];
                    Globals.CurrentSite.MetAmp1 = double.Parse(getETValue(node9.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node10 = xdoc.GetElementsByTagName("data")[10];
                    Globals.CurrentSite.MetAng1 = double.Parse(getETValue(node10.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node11 = xdoc.GetElementsByTagName("data")[11];
                    Globals.CurrentSite.MetAmp2 = double.Parse(getETValue(node11.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node12 = xdoc.GetElementsByTagName("data")[12];
                    Globals.CurrentSite.MetAng2 = double.Parse(getETValue(node12.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node13 = xdoc.GetElementsByTagName("data")[13];
                    Globals.CurrentSite.MetAmp3 = double.Parse(getETValue(node13.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node14 = xdoc.GetElementsByTagName("data")[14];
                    Globals.CurrentSite.MetAng3 = double.Parse(getETValue(node14.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node15 = xdoc.GetElementsByTagName("data")[15];
                    
                    Globals.CurrentSite.MetMean = double.Parse(getETValue(node15.OuterXml), CultureInfo.InvariantCulture);

                    XmlNode node16 = xdoc.GetElementsByTagName("data")[16];


                    Globals.CurrentSite.MaxET = double.Parse(getETValue(node16.OuterXml), CultureInfo.InvariantCulture);


                    // These calls run only after all sixteen values are stored. If a later value
                    // fails, both calls are skipped, but the values assigned before it stay on the
                    // site.
                    Globals.MainWindow.RunAdvisorCalculation();
                    Globals.MainWindow.displayETSchedule();

                }
                catch (Exception)
                {
                    // OK restarts everything, including a new wait dialog and a new CSV lookup, so
                    // each new failure can prompt again. Cancel leaves the site values as they
                    // are.
                    if (ValnetraMessage.ShowOkCancel("The software failed in retrieving the scheduling information. Would you like to try again?", "Failed in retrieving data"))
                    {
                        getMaxET();
                    }
                    else
                    {
                        Console.WriteLine("Don't try");
                    }
                }
        }
       /// <summary>
       /// Returns the text between the first two double quotes, so a string like &lt;data
       /// v="1.5"/&gt; gives "1.5". With no quote at all, both searches return -1 and Substring(0,
       /// -1) throws.
       /// </summary>
       private string getETValue(string xmlNode)
        {
            int index1 = xmlNode.IndexOf('"');
            int index2 = xmlNode.IndexOf('"', index1 + 1);

            // Return the substring starting after the first index, so we don't include that quote.
            return xmlNode.Substring(index1 + 1, index2 - index1 - 1);
        }


        /// <summary>
        /// Returns at most one row: the first line whose first column is exactly the given code.
        /// </summary>
        public List<string[]> parseCSV(string zip)
        {
            // This stores the latest parsed line.
            string[] csvLine = null;
            List<string []> postalZoneList = new List<string[]>();
            // We open the file in read mode.
            try
            {
                // The CSV is read from the application's packaged resources, not from a file on
                // disk.
                var sr = new StreamReader(Application.GetResourceStream(new Uri("Resources/zipcode.csv", UriKind.Relative)).Stream);
                string line;
                while ((line = sr.ReadLine()) != null)
                {

                    // This is a plain comma split, so a quoted field that contains a comma breaks
                    // into pieces and shifts the later columns.
                    csvLine = line.Split(',');
                    // Add the id and name to the List
                    if (csvLine[0] == zip)
                    {
                        postalZoneList.Add(csvLine);
                        // Only the first matching line is kept, and later lines with the same code
                        // are never read.
                        break;
                    }

                }
                // Close off the StreamReader to clean up resources.
                sr.Close();
                //It needs to get rid of the quote so it could search the value correctly. 
                string tempString = postalZoneList[0][3];
                int tempIn = tempString.Length;
                // Substring(1, length - 2) drops the first and last characters, so "41.5" in
                // quotes becomes 41.5. A field shorter than two characters throws, which is
                // swallowed and leaves the unstripped row in the list.
                postalZoneList[0][3] = tempString.Substring(1, tempIn - 2);
                tempString = postalZoneList[0][4];
                tempIn = tempString.Length;
                postalZoneList[0][4] = tempString.Substring(1, tempIn - 2);

            }
            catch
            {
                // Ignored.
            }

            // When no line matched, the [0] access above throws, the catch swallows it, and an
            // empty list is returned. Callers must check Count before indexing.
            return postalZoneList;
        }


        /// <summary>
        /// Does the same parse as server_EcxtraCompleted, but for a string result, and without
        /// running the advisor calculation.
        /// </summary>
        void server_requestDataCompleted(object sender, com.valbenex.valnetra.requestDataCompletedEventArgs e)
        {
            waitMessage.Close();
            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(e.Result);

                // The data elements are collected once and read by position, 1 through 16,
                // matching the order of the other handler.
                XmlNodeList dataNodes = xdoc.GetElementsByTagName("data");
                Globals.CurrentSite.Intercept = double.Parse(getETValue(dataNodes[1].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.Slope = double.Parse(getETValue(dataNodes[2].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.EvapAmp1 = double.Parse(getETValue(dataNodes[3].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.EvapAng1 = double.Parse(getETValue(dataNodes[4].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.EvapAmp2 = double.Parse(getETValue(dataNodes[5].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.EvapAng2 = double.Parse(getETValue(dataNodes[6].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.EvapAmp3 = double.Parse(getETValue(dataNodes[7].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.EvapAng3 = double.Parse(getETValue(dataNodes[8].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.MetAmp1 = double.Parse(getETValue(dataNodes[9].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.MetAng1 = double.Parse(getETValue(dataNodes[10].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.MetAmp2 = double.Parse(getETValue(dataNodes[11].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.MetAng2 = double.Parse(getETValue(dataNodes[12].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.MetAmp3 = double.Parse(getETValue(dataNodes[13].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.MetAng3 = double.Parse(getETValue(dataNodes[14].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.MetMean = double.Parse(getETValue(dataNodes[15].OuterXml), CultureInfo.InvariantCulture);
                Globals.CurrentSite.MaxET = double.Parse(getETValue(dataNodes[16].OuterXml), CultureInfo.InvariantCulture);

                Globals.MainWindow.displayETSchedule();
            }
            catch (Exception)
            {
                // A retry calls getMaxET, which attaches server_EcxtraCompleted rather than this
                // handler.
                if (ValnetraMessage.ShowOkCancel("The software failed in retrieving the scheduling information. Would you like to try again?", "Failed in retrieving data"))
                {
                    getMaxET();
                }
                else
                {
                    Console.WriteLine("Don't try");
                }
            }
        }
    }
}
