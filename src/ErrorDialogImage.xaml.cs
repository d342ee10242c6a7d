using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Welnedor
{
  /// <summary>
  /// The error icon image used in error dialogs.
  /// </summary>
  public partial class ErrorDialogImage : UserControl
  {
    #region Constructor
    /// <summary>
    /// Default constructor
    /// </summary>
    public ErrorDialogImage()
    {
      // Builds the icon from the rectangles in the XAML; this class has no logic of its own.
      InitializeComponent();
    }
    #endregion
	
  }
}
