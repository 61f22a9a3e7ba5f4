// Replacement for the maker's shared library (CustomDevelopment.Common): the warning box is
// written to standard error, so it shows where no window can.
using System;

namespace CustomDevelopment.Common.Wpf.UserControls.MessageBox
{
    public static class WpfMessageBox
    {
        public static void ShowWarning(string message, string caption)
        {
            Console.Error.WriteLine($"{caption} {message}");
        }
    }
}
