using System.Windows.Controls;

namespace Welnedor
{
  /// <summary>
  /// The question icon image used in question dialogs.
  /// </summary>
  public partial class QuestionDialogImage : UserControl
  {
    public QuestionDialogImage()
    {
      InitializeComponent();
    }
  }
}
