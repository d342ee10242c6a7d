/*
 * Three-state direction value, where None means neither down nor up.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Media.Effects;

namespace Welnedor.Controls
{
    public enum Direction { None, Down, Up };
}
