/*
 * Shared callback signatures for completion, transfer progress and response status, plus two USB
 * animation choices.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Media.Effects;

namespace Welnedor.Tools
{
    public delegate void DoneDelegate();
    /// <summary>
    /// Reports a running transfer as total bytes, percent complete and transfer rate, in that
    /// order.
    /// </summary>
    public delegate void ProgressDelegate(int totalBytes, double pctComplete, double transferRate);
    public delegate void ResponseInfoDelegate(String statusDescr, String contentLength);

    public enum AnimationTypes { USBOn, USBOff };
}
