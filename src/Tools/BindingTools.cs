/*
 * Keeps a property of WPF elements in step with whether the USB device is present. Callers
 * register an element, a dependency property and two values, and the class writes one value or the
 * other whenever the main window raises its connect or disconnect event. The static constructor
 * waits for the main-window-initialized event, which hooks those device events and pushes the
 * current state to every registered element. Registrations live in a static dictionary keyed by
 * element, are dropped on Unloaded and are restored on the next Loaded. Thin overloads also build
 * ordinary data bindings from a source property path.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Collections.Generic;

namespace Welnedor.Tools
{
    public class BindingTools
    {
        static BindingTools()
        {
            // Removing before adding leaves one subscription on the static event, whatever was
            // attached before.
            Globals.MainWindowInitialized -= Globals_MainWindowInitialized;
            Globals.MainWindowInitialized += Globals_MainWindowInitialized;
        }

        /// <summary>
        /// This overload and the next two forward to the six-argument version, supplying
        /// BindingMode.Default and a null converter for whatever they omit.
        /// </summary>
        public static void AddDataBinding(string sourcePropertyName, object dataSource, DependencyProperty targetProperty, FrameworkElement targetElement)
        {
            AddDataBinding(sourcePropertyName, dataSource, targetProperty, targetElement, BindingMode.Default, null);
        }

        public static void AddDataBinding(string sourcePropertyName, object dataSource, DependencyProperty targetProperty, FrameworkElement targetElement, BindingMode bindingMode)
        {
            AddDataBinding(sourcePropertyName, dataSource, targetProperty, targetElement, bindingMode, null);
        }

        public static void AddDataBinding(string sourcePropertyName, object dataSource, DependencyProperty targetProperty, FrameworkElement targetElement, IValueConverter converter)
        { 
            AddDataBinding(sourcePropertyName, dataSource, targetProperty, targetElement, BindingMode.Default, converter);
        }

        public static void AddDataBinding(string sourcePropertyName, object dataSource, DependencyProperty targetProperty, FrameworkElement targetElement, BindingMode bindingMode, IValueConverter converter)
        { 
            // Because Source is set, the path is resolved on dataSource rather than the element's
            // DataContext, and a null converter passes values through unchanged.
            Binding binding = new Binding(sourcePropertyName);
            binding.Source = dataSource;
            binding.Mode = bindingMode;
            binding.Converter = converter;
            

            targetElement.SetBinding(targetProperty, binding); 
        }

        public static void BindPropertyToUsbConnection(FrameworkElement boundElement, DependencyProperty targetProperty, object valueOnConnected, object valueOnDisconnected)
        { 
            BindPropertyToUsbConnection(boundElement, targetProperty, valueOnConnected, valueOnDisconnected, true);
        }

        public static void BindPropertyToUsbConnection(FrameworkElement boundElement, DependencyProperty targetProperty, object valueOnConnected, object valueOnDisconnected, bool setValuesImmediately)
        {
            // Unsubscribing first keeps one Unloaded handler per element when the same element is
            // registered again.
            boundElement.Unloaded -= boundElement_Unloaded;
            boundElement.Unloaded += boundElement_Unloaded;
            // The indexer overwrites an earlier entry, so each element tracks one property; a
            // second registration replaces the first. A null targetProperty throws in
            // BoundElementInfo before the map changes.
            boundElements[boundElement] = new BoundElementInfo(targetProperty, valueOnConnected, valueOnDisconnected);

            if (setValuesImmediately)
            { 
                // With setValuesImmediately false, the property keeps its value until the next
                // connect or disconnect event.
                boundElement.SetValue(targetProperty, UsbComm.Win32Usb.IsDevicePresent ? valueOnConnected : valueOnDisconnected);
            }
        }

        /// <summary>
        /// Entries are removed on Unload so the static map does not keep removed elements alive.
        /// An element that loads again gets its entry back, with the device state of that moment.
        /// </summary>
        static void boundElement_Unloaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            BoundElementInfo info;
            if (element != null && boundElements.TryGetValue(element, out info))
            {
                // The entry is dropped so the static map stops referencing the element, but the
                // closure keeps the element and its info so they can be restored.
                boundElements.Remove(element);
                RoutedEventHandler reloaded = null;
                reloaded = delegate
                {
                    // The handler detaches itself first, so one unload arms one re-registration.
                    element.Loaded -= reloaded;
                    // Restoring is skipped if the element was registered again while unloaded,
                    // which keeps the newer entry. Otherwise the default overload reapplies the
                    // current device state and re-attaches Unloaded.
                    if (!boundElements.ContainsKey(element))
                    { BindPropertyToUsbConnection(element, info.Property, info.ValueOnConnect, info.ValueOnDisconnect); }
                };
                element.Loaded += reloaded;
            }
        }

        private static void Globals_MainWindowInitialized(object sender, EventArgs e)
        {
            Globals.MainWindow.DeviceConnected -= MainWindow_DeviceConnected;
            Globals.MainWindow.DeviceConnected += MainWindow_DeviceConnected;
            Globals.MainWindow.DeviceDisconnected -= MainWindow_DeviceDisconnected;
            Globals.MainWindow.DeviceDisconnected += MainWindow_DeviceDisconnected;

            // Update the elements based on the current state of the device.
            if (UsbComm.Win32Usb.IsDevicePresent)
            {
                // The handlers ignore their arguments, so calling them directly applies the
                // current state to elements registered before the window existed.
                MainWindow_DeviceConnected(null, EventArgs.Empty);
            }
            else
            { 
                MainWindow_DeviceDisconnected(null, EventArgs.Empty);
            }
        }

        private static void MainWindow_DeviceDisconnected(object sender, EventArgs e)
        {
            foreach (var kvp in boundElements)
            {
                kvp.Key.SetValue(kvp.Value.Property, kvp.Value.ValueOnDisconnect);
            }
        }

        private static void MainWindow_DeviceConnected(object sender, EventArgs e)
        {
            foreach (var kvp in boundElements)
            {
                kvp.Key.SetValue(kvp.Value.Property, kvp.Value.ValueOnConnect);
            }
        }

        #region Bound Connection Elements

        /// <summary>
        /// The constructor rejects a null property, so the device handlers can always pass Property
        /// to SetValue.
        /// </summary>
        private class BoundElementInfo
        {
            public DependencyProperty Property { get; private set; }
            public object ValueOnConnect { get; private set; }
            public object ValueOnDisconnect { get; private set; }

            public BoundElementInfo(DependencyProperty property, object valueOnConnect, object valueOnDisconnect)
            {
                if(property == null)
                { throw new ArgumentNullException("property"); }

                Property = property;
                ValueOnConnect = valueOnConnect;
                ValueOnDisconnect = valueOnDisconnect;
            }
        }

        /// <summary>
        /// The map holds strong references to the elements until their Unloaded event removes them.
        /// </summary>
        static Dictionary<FrameworkElement, BoundElementInfo> boundElements = new Dictionary<FrameworkElement, BoundElementInfo>();
        #endregion
    }
}
