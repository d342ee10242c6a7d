using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System;
using ExtendGlass;

namespace Welnedor.Tools
{
    public static class WindowTools
    {
        public static bool IsGlassDoable
        {
            get 
            {
                return isGlassDoable;
            }
        }

        /// <summary>
        /// Starts true and is cleared the first time the glass library's native DLL cannot be
        /// loaded. After that, glass is never attempted again for any window.
        /// </summary>
        private static bool isGlassDoable = true;

        private static Dictionary<Window, List<FrameworkElement>> windowDraggers = new Dictionary<Window, List<FrameworkElement>>();

        #region Animation Methods

        /// <summary>
        /// Finds the Animation Storyboard in the main window
        /// </summary>
        /// <param name="mainWindow"></param>
        /// <param name="animation"></param>
        public static void CallAnimation(this Window mainWindow, AnimationTypes animation)
        {
            // Storyboards must begin on the window's UI thread. Calls from other threads are
            // queued at Background priority and return at once, before the animation has started.
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                Action<Window, AnimationTypes> action = new Action<Window, AnimationTypes>(CallAnimation);
                mainWindow.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    action, mainWindow, animation);
                return;
            }

            // The resource key is the enum member's name. FindResource throws if no resource has
            // that key, while a resource that is not a Storyboard is silently ignored.
            Storyboard s = mainWindow.FindResource(animation.ToString()) as Storyboard;
            if (s != null)
                s.Begin(mainWindow);
        }

        /// <summary>
        /// Finds the Animation Storyboard in the main window and stops the animation
        /// </summary>
        /// <param name="mainWindow"></param>
        /// <param name="animation"></param>
        public static void StopAnimation(this Window mainWindow, AnimationTypes animation)
        {
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                Action<Window, AnimationTypes> action = new Action<Window, AnimationTypes>(StopAnimation);
                mainWindow.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    action, mainWindow, animation);
                return;
            }

            Storyboard s = mainWindow.FindResource(animation.ToString()) as Storyboard;
            if (s != null)
            {
                // Restarting a copy with a zero repeat duration replaces the running clock with one
                // that ends immediately, which halts a looping animation; the shared resource keeps
                // its own repeat behavior for the next CallAnimation.
                s = s.Clone();
                s.RepeatBehavior = new RepeatBehavior(TimeSpan.Zero);
                s.Begin(mainWindow);
            }
        }

        #endregion

        #region Window Theme/Glass Methods

        /// <summary>
        /// Applies the popup window theme if it is loaded. If this method is called when the window is not loaded then the Loaded event handler 
        /// will execute and call the Apply method.
        /// </summary>
        /// <param name="window"></param>
        public static void ApplyDefaultDialogTheme(this Window window)
        {
            if (!window.IsLoaded)
            {
                // Removing the handler first means repeated calls before load still attach it only
                // once.
                window.Loaded -= window_Loaded;
                window.Loaded += window_Loaded;
            }
            else
                window_Loaded(window, EventArgs.Empty);
        }

        private static void window_Loaded(object sender, EventArgs e)
        {
            Window dialog = sender as Window;
            if (dialog != null)
            {
                // FindResource throws if the key is missing. A brush of another type is skipped
                // and the window keeps its own background.
                LinearGradientBrush b = Application.Current.FindResource("DialogBackground") as LinearGradientBrush;
                if (b != null)
                    dialog.Background = b;
                // A thickness of -1 on every side extends the glass over the whole window.
                dialog.ApplyGlassToWindow(new Thickness(-1));
            }
        }

        /// <summary>
        /// Extends the glass effect of a Windows Vista or 7 computer based on the thickness specified. The thickness -1 is
        /// a full extend
        /// </summary>
        /// <param name="window"></param>
        /// <param name="thickness"></param>
        public static void ApplyGlassToWindow(this Window window, Thickness thickness)
        {
            if (isGlassDoable)
            {
                // Only a missing native DLL disables glass; any other exception from Extend
                // reaches the caller.
                try
                {
                    ExtendGlassFrame g = new ExtendGlassFrame();
                    g.Extend(window, thickness);
                }
                catch (DllNotFoundException)
                {
                    isGlassDoable = false;
                }
            }
        }

        #endregion

        static readonly Point EmptyPoint = new Point(0, 0);

    }
}
