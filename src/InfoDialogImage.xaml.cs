using System.Windows.Controls;

namespace Welnedor
{
  /// <summary>
  /// The info icon image used in info dialogs.
  /// </summary>
  public partial class InfoDialogImage : UserControl
  {
    public InfoDialogImage()
    {
      InitializeComponent();
    }
  }
}
