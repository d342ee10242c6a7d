using System;
using System.Windows;
using System.Windows.Threading;
using Welnedor.Tools;

namespace Welnedor.Messaging
{
    /// <summary>
    /// The ValnetraMessage class provides an interface for notifying the user of various error and
    /// questions. The dialog uses the familiar yellow, red and green gradient backgrounds and 
    /// applys the default valnetra dialog theme and glass background. The message boxes are 
    /// only opened from the main window.
    /// </summary>
    public static class ValnetraMessage
    {
        /// <summary>
        /// Shows a message to the user of MessageType type error with the title "Error"
        /// </summary>
        /// <param name="message">The message to display</param>        
        public static void ShowError(string message)
        {
            // Uses the fixed title "Error".
            ShowError(message, "Error");
        }

        /// <summary>
        /// Shows a message to the user of MessageType type error with the supplied title.
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <param name="dialogTitle">The title of the dialog</param>
        public static void ShowError(string message, string dialogTitle)
        {
            // Dialogs are created only on the application's UI thread. From another thread the
            // call is sent through Dispatcher.Invoke, which blocks the caller until the user
            // closes the dialog.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                ECXTRAMessageDialog emd = new ECXTRAMessageDialog(MessageType.Error, dialogTitle, message);
                // The owner is always the main window, whichever window is active. WPF throws if
                // an owner that has never been shown is assigned.
                emd.Owner = Globals.MainWindow;
                emd.ShowDialog();
            }
            else
            {
                Action<string, string> d = new Action<string, string>(ShowError);
                // Re-enters this same overload on the UI thread, where CheckAccess is then true.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, d, message, dialogTitle);
            }
        }

        /// <summary>
        /// Shows a message to the user of MessageType type information with the title "Information"
        /// </summary>
        /// <param name="message">The message to display</param>        
        public static void ShowInformation(string message)
        {
            ShowInformation(message, "Information");
        }

        /// <summary>
        /// Shows a message to the user of MessageType type information with the supplied title.
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <param name="dialogTitle">The title of the dialog</param>
        public static void ShowInformation(string message, string dialogTitle)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                ECXTRAMessageDialog emd = new ECXTRAMessageDialog(MessageType.Information, dialogTitle, message);
                // The owner is always the main window; like the error dialog, this blocks until it
                // is closed.
                emd.Owner = Globals.MainWindow;
                emd.ShowDialog();
            }
            else
            {
                Action<string, string> d = new Action<string, string>(ShowInformation);
                // Blocks the calling thread until the dialog is closed on the UI thread.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, d, message, dialogTitle);
            }
        }

        /// <summary>
        /// Shows a message to the user of MessageType type yesno question with the title "Question"
        /// </summary>
        /// <param name="message">The message to display</param>        
        public static bool ShowYesNoQuestion(string message)
        {
            return ShowYesNoQuestion(message, "Question");
        }

        /// <summary>
        /// Shows a message to the user of MessageType type yesno question with the supplied title.
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <param name="dialogTitle">The title of the dialog</param>
        public static bool ShowYesNoQuestion(string message, string dialogTitle)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                ECXTRAMessageDialog emd = new ECXTRAMessageDialog(MessageType.YesNoQuestion, dialogTitle, message);
                emd.Owner = Globals.MainWindow;
                emd.ShowDialog();
                // Only Yes counts as true. Closing from the title bar leaves None and so gives
                // false.
                return emd.Result == MessageBoxResult.Yes;
            }
            else
            {
                Func<string, string, bool> d = new Func<string, string, bool>(ShowYesNoQuestion);
                // Invoke hands back the nested call's result as a boxed bool.
                object result = Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, d, message, dialogTitle);
                return (bool)result;
            }
        }

        /// <summary>
        /// Shows a message to the user of MessageType type yes/no/cancel question with the title "Question"
        /// </summary>
        /// <param name="message">The message to display</param>        
        public static MessageBoxResult ShowYesNoCancelQuestion(string message)
        {
            return ShowYesNoCancelQuestion(message, "Question");
        }

        /// <summary>
        /// Shows a message to the user of MessageType type yes/no/cancel question with the supplied title.
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <param name="dialogTitle">The title of the dialog</param>
        public static MessageBoxResult ShowYesNoCancelQuestion(string message, string dialogTitle)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                ECXTRAMessageDialog emd = new ECXTRAMessageDialog(MessageType.YesNoCancel, dialogTitle, message);
                emd.Owner = Globals.MainWindow;
                emd.ShowDialog();
                // Besides Yes, No and Cancel, this can be None when the dialog is closed from the
                // title bar.
                return emd.Result;
            }
            else
            {
                Func<string, string, MessageBoxResult> d = new Func<string, string, MessageBoxResult>(ShowYesNoCancelQuestion);
                object result = Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, d, message, dialogTitle);
                // The result comes back from the UI thread boxed and is unboxed to
                // MessageBoxResult.
                return (MessageBoxResult)result;
            }
        }

        /// <summary>
        /// Shows a message to the user of MessageType type ok/cancel question with the title "Question"
        /// </summary>
        /// <param name="message">The message to display</param>        
        public static bool ShowOkCancel(string message)
        {
            return ShowOkCancel(message, "Question");
        }

        /// <summary>
        /// Shows a message to the user of MessageType type ok/cancel question with the supplied title.
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <param name="dialogTitle">The title of the dialog</param>
        public static bool ShowOkCancel(string message, string dialogTitle)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                ECXTRAMessageDialog emd = new ECXTRAMessageDialog(MessageType.OkCancel, dialogTitle, message);
                emd.Owner = Globals.MainWindow;
                emd.ShowDialog();
                // Only OK counts as true; Cancel and a title-bar close both give false.
                return emd.Result == MessageBoxResult.OK;
            }
            else
            {
                Func<string, string, bool> d = new Func<string, string, bool>(ShowOkCancel);
                object result = Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, d, message, dialogTitle);
                // The boxed bool from the UI-thread call is unboxed here.
                return (bool)result;
            }
        }
    }
}
