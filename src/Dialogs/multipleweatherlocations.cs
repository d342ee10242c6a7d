/*
 * Lets the user pick one of the given location names from a combo box. OK refuses empty text, then
 * sets DialogResult to true, and the caller reads SelectedLocation.
 */
using System.Windows;
using Welnedor.Messaging;
using Welnedor.Tools;

namespace Welnedor.Dialogs
{
    /// <summary>
    /// Interaction logic for MultipleWeatherLocations.xaml
    /// </summary>
    public partial class MultipleWeatherLocations : Window
    {
        /// <summary>
        /// Reads the combo box's text rather than its selected item, so whatever text it currently
        /// shows is returned.
        /// </summary>
        public string SelectedLocation => cbLocations.Text;


        public MultipleWeatherLocations(string[] locations)
        {
            InitializeComponent();
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnOk.Click += new RoutedEventHandler(btnOk_Click);

            foreach(string location in locations)
            {
                cbLocations.Items.Add(location);
            }
        }

        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if(string.IsNullOrEmpty(cbLocations.Text))
            {
                ValnetraMessage.ShowError("You do not have a location selected.");
                return;
            }

            DialogResult = true;
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
