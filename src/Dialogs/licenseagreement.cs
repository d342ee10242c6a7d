/*
 * Shows the license text read from an embedded resource and binds the read-it check box to
 * Preferences.Current.LicenseAgreement. OK stays disabled until the box is checked. Closing the
 * window with the box unchecked closes the main window, while closing it checked saves the
 * preferences asynchronously.
 */
using System.Windows;
using System.Windows.Controls;
using System.Reflection; 
using System.IO; 

namespace Welnedor.Dialogs
{
    /// <summary>
    /// Interaction logic for LicenseAgreement.xaml
    /// </summary>
    public partial class LicenseAgreement : Window
    {
        public LicenseAgreement()
        {
            InitializeComponent();
            Tools.WindowTools.ApplyDefaultDialogTheme(this);
            Tools.BindingTools.AddDataBinding("LicenseAgreement", Preferences.Current, CheckBox.IsCheckedProperty, cbReadEula);
            btnOk.IsEnabled = false;
            string eulaText = GetFromResource("eula.txt");
            tbEulaOutput.Text = eulaText;
        }
        internal string GetFromResource(string resourceName)
        {
            try
            {
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                Stream stream = currentAssembly.GetManifestResourceStream("Welnedor.Resources.eula.txt");
                StreamReader streamReader = new StreamReader(stream);
                return streamReader.ReadToEnd();
            }

            catch
            {

                // Any failure, such as a missing resource whose null stream makes the StreamReader
                // constructor throw, yields null, which leaves the text box empty.
                return null;

            }

        }

        private void cbReadEula_Unchecked(object sender, RoutedEventArgs e)
        {
            btnOk.IsEnabled = false;
            Preferences.Current.LicenseAgreement = false;
        }

        private void cbReadEula_Checked(object sender, RoutedEventArgs e)
        {
            btnOk.IsEnabled = true;
            Preferences.Current.LicenseAgreement = true;
        }

        /// <summary>
        /// OK and Cancel both end up here through Close, so the check box alone decides: even
        /// Cancel with the box checked saves the settings.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (cbReadEula.IsChecked == false)
            {
                Globals.MainWindow.Close();
            }
            else
            {
                Preferences.Current.SaveSettingsAsync();
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
