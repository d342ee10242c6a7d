/*
 * A modal WPF message window that shows one, two or three buttons according to a MessageType and
 * turns the pressed button into a MessageBoxResult. The constructor chooses, per type, which
 * buttons are visible, their captions, the background gradient resource and the icon. Each click
 * handler switches on the same stored type to turn that button into a result, then closes the
 * window. Callers read Result after ShowDialog returns. On Loaded the height is fitted to the
 * message text, and on Closed focus goes back to the window captured when the dialog was built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using Welnedor.Tools;

namespace Welnedor.Messaging
{
    /// <summary>
    /// Interaction logic for ECXTRAMessageDialog.xaml
    /// </summary>
    public partial class ECXTRAMessageDialog : Window
    {
        /// <summary>
        /// A field initializer runs before the constructor body, so this captures the last entry in
        /// Application.Current.Windows at that moment; the collection must hold at least one window
        /// or the index of Count - 1 fails.
        /// </summary>
        readonly Window m_previousTopWindow = Application.Current.Windows[Application.Current.Windows.Count - 1];
        /// <summary>
        /// Stays at the default MessageBoxResult.None unless a click handler assigns it, as for
        /// Error, Information or a window closed from its title bar.
        /// </summary>
        MessageBoxResult m_result;
        public MessageBoxResult Result
        {
            get
            {
                return m_result;
            }
        }
        /// <summary>
        /// Kept so the click handlers read the buttons with the same meaning the constructor gave
        /// them.
        /// </summary>
        readonly MessageType m_messageType;
        public ECXTRAMessageDialog(MessageType messageType, string dialogHeader, string message)
        {
            InitializeComponent();
            // The window is not loaded yet, so ApplyDefaultDialogTheme hooks Loaded and applies
            // the background and glass later.
            WindowTools.ApplyDefaultDialogTheme(this);
            m_messageType = messageType;
            Title = dialogHeader;
            Loaded += ECXTRAMessageDialog_Loaded;
            Closed += ECXTRAMessageDialog_Closed;
            // A zero-depth shadow centres the glow on the text, giving a soft WhiteSmoke halo with
            // no offset.
            DropShadowEffect dse = new DropShadowEffect();
            dse.ShadowDepth = 0;
            dse.BlurRadius = 10;
            dse.Color = Brushes.WhiteSmoke.Color;
            lbOutput.Effect = dse;
            lbOutput.Text = message;
            btnLeftButton.Click += btnLeftButton_Click;
            btnMiddleButton.Click += btnMiddleButton_Click;
            btnRightButton.Click += btnRightButton_Click;
            // Cleared so that only the one icon added for the message type is shown.
            gridDialogImage.Children.Clear();
            switch (messageType)
            {
                case MessageType.Error:
                    btnLeftButton.Visibility = Visibility.Hidden;
                    btnMiddleButton.Visibility = Visibility.Hidden;
                    btnRightButton.Visibility = Visibility.Visible;
                    // The underscore makes the next letter the access key, so Alt+O presses OK.
                    btnRightButton.Content = "_OK";
                    btnRightButton.IsDefault = true;
                    // Being both default and cancel, OK is pressed by Enter and by Escape alike.
                    btnRightButton.IsCancel = true;
                    rectBackground.Fill = (GradientBrush)Application.Current.FindResource("RedGradient");
                    gridDialogImage.Children.Add(new ErrorDialogImage());
                    break;
                case MessageType.Information:
                    btnLeftButton.Visibility = Visibility.Hidden;
                    btnMiddleButton.Visibility = Visibility.Hidden;
                    btnRightButton.Visibility = Visibility.Visible;
                    btnRightButton.Content = "_OK";
                    btnRightButton.IsDefault = true;
                    btnRightButton.IsCancel = true;
                    rectBackground.Fill = (GradientBrush)Application.Current.FindResource("GreenGradient");
                    gridDialogImage.Children.Add(new InfoDialogImage());
                    break;
                // Yes, No and Cancel fill the left, middle and right slots, and only Cancel
                // answers Escape.
                case MessageType.YesNoCancel:
                    btnLeftButton.Visibility = Visibility.Visible;
                    btnMiddleButton.Visibility = Visibility.Visible;
                    btnRightButton.Visibility = Visibility.Visible;
                    btnLeftButton.Content = "_Yes";
                    btnMiddleButton.Content = "_No";
                    btnRightButton.Content = "_Cancel";
                    btnRightButton.IsCancel = true;
                    rectBackground.Fill = (GradientBrush)Application.Current.FindResource("YellowGradient");
                    gridDialogImage.Children.Add(new QuestionDialogImage());
                    break;
                // Two-button types hide the left slot, so the pair sits at the right edge.
                case MessageType.YesNoQuestion:
                    btnLeftButton.Visibility = Visibility.Hidden;
                    btnMiddleButton.Visibility = Visibility.Visible;
                    btnRightButton.Visibility = Visibility.Visible;
                    btnMiddleButton.Content = "_Yes";
                    btnRightButton.Content = "_No";
                    btnRightButton.IsCancel = true;
                    rectBackground.Fill = (GradientBrush)Application.Current.FindResource("YellowGradient");
                    gridDialogImage.Children.Add(new QuestionDialogImage());
                    break;
                case MessageType.OkCancel:
                    btnLeftButton.Visibility = Visibility.Hidden;
                    btnMiddleButton.Visibility = Visibility.Visible;
                    btnRightButton.Visibility = Visibility.Visible;
                    btnMiddleButton.Content = "_OK";
                    btnRightButton.Content = "_Cancel";
                    btnRightButton.IsCancel = true;
                    rectBackground.Fill = (GradientBrush)Application.Current.FindResource("YellowGradient");
                    gridDialogImage.Children.Add(new QuestionDialogImage());
                    break;
            }
        }

        void ECXTRAMessageDialog_Closed(object sender, EventArgs e)
        {
            m_previousTopWindow.Focus();
        }

        /// <summary>
        /// Loaded fires after layout, so ActualHeight already holds the wrapped text height; a
        /// 48-pixel text block gives a window 178 high.
        /// </summary>
        void ECXTRAMessageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            //Need to correctly size window if text is longer then say 2 lines 
            Height = lbOutput.ActualHeight + 130;
        }

        /// <summary>
        /// The right button means No or Cancel here; for Error and Information no case matches, so
        /// Result stays None.
        /// </summary>
        void btnRightButton_Click(object sender, RoutedEventArgs e)
        {
            switch (m_messageType)
            {
                case MessageType.YesNoQuestion:
                    m_result = MessageBoxResult.No;
                    break;
                case MessageType.YesNoCancel:
                    m_result = MessageBoxResult.Cancel;
                    break;
                case MessageType.OkCancel:
                    m_result = MessageBoxResult.Cancel;
                    break;
            }
            Close();
        }

        /// <summary>
        /// The middle button is No with three buttons and the affirmative answer with two.
        /// </summary>
        void btnMiddleButton_Click(object sender, RoutedEventArgs e)
        {
            switch (m_messageType)
            {
                case MessageType.YesNoCancel:
                    m_result = MessageBoxResult.No;
                    break;
                case MessageType.YesNoQuestion:
                    m_result = MessageBoxResult.Yes;
                    break;
                case MessageType.OkCancel:
                    m_result = MessageBoxResult.OK;
                    break;
            }
            Close();
        }

        /// <summary>
        /// Only YesNoCancel shows the left button, so it is the only type mapped.
        /// </summary>
        void btnLeftButton_Click(object sender, RoutedEventArgs e)
        {
            switch (m_messageType)
            {
                case MessageType.YesNoCancel:
                    m_result = MessageBoxResult.Yes;
                    break;
            }
            Close();
        }
    }
}
