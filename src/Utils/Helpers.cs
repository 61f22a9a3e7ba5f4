/*
 * Small WPF factories for the shared overlay brush and for context menu items.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SuspectTracking.Utils
{
    public static class Helpers
    {
        private const string CalbeviaBlue = "#0099DA";

        public static Brush GetBrush()
        {
            // Each call returns a new brush, so changing one caller's brush does not affect the
            // others.
            return new BrushConverter().ConvertFromString(CalbeviaBlue) as SolidColorBrush;
        }

        public static MenuItem GetMenuItem(string header, object tag, RoutedEventHandler handler = null, bool isEnabled = true)
        {
            var menuItem = new MenuItem
            {
                Header = header,
                Tag = tag,
                IsEnabled = isEnabled
            };

            // The click handler is optional; without one, the item raises nothing when clicked.
            if (handler != null)
            {
                menuItem.Click += handler;
            }

            return menuItem;
        }
    }
}
