/*
 * Shows the about window with the version and patent text from Globals. Any failure while building
 * or filling it is swallowed, so the window still opens, possibly without those labels set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welnedor.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            try
            {
                InitializeComponent();
                Tools.WindowTools.ApplyDefaultDialogTheme(this);

                lblVersion.Content = Globals.Ecxtra_Version;
                lblWelnedorPatents.Content = Globals.Ecxtra_Patents;

            }
            catch
            { }
        }
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
