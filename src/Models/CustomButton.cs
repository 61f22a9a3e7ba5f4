/*
 * A styled, fixed-size overlay button that carries the view position data it was created for, so
 * click handlers can read that data from the sender.
 */
using System.Windows;
using System.Windows.Controls;
using SuspectTracking.Utils;
using SuspectTracking.Background;

namespace SuspectTracking.Models
{
    internal class CustomButton : Button
    {
        public CustomButton(ViewPositionData viewPositionData)
        {
            ViewPositionData = viewPositionData;
            FontWeight = FontWeights.Bold;

            Width = 60;
            Height = 25;
            Background = Helpers.GetBrush();
            Opacity = 0.8;
        }

        public ViewPositionData ViewPositionData { get; set; }
    }
}
