/*
 * Builds the overlay drawn over a camera view: one canvas holding a clickable polygon for each
 * stored zone, plus Home and Back buttons. Initialize must run before SetItemsVisibility, since
 * that method uses the buttons Initialize creates. Polygon coordinates are kept in a fixed
 * reference frame and rescaled whenever the canvas changes size. Enumerating the object yields
 * only the canvas, so callers add a single element to the view.
 */
using SuspectTracking.Models;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SuspectTracking.Background
{
    internal class OverlayItems : IEnumerable<FrameworkElement>
    {
        public OverlayItems()
        {
            Polygons = new List<CustomPolygon>();
        }

        public Canvas ContainerCanvas { get; set; }

        public List<CustomPolygon> Polygons { get; set; }

        public CustomButton HomeButton { get; set; }

        public CustomButton BackButton { get; set; }

        public void Initialize(ViewPositionData viewPositionData, IEnumerable<CustomPolygonData> polygonData, MouseButtonEventHandler customPolygonMouseDown, 
            RoutedEventHandler homeButtonClick, RoutedEventHandler backButtonClick)
        {
            ContainerCanvas = new Canvas
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };

            // The handler walks Polygons on every resize, so polygons added after this
            // subscription are still rescaled.
            ContainerCanvas.SizeChanged += ContainerCanvas_SizeChanged;

            // Null zone data still produces a canvas holding the two buttons.
            if (polygonData != null)
            {
                foreach (var data in polygonData)
                {
                    var polygon = new CustomPolygon(data, viewPositionData);
                    polygon.MouseDown += customPolygonMouseDown;

                    ContainerCanvas.Children.Add(polygon);
                    Polygons.Add(polygon);
                }
            }

            HomeButton = new CustomButton(viewPositionData)
            {
                Content = "Home",
                Margin = new Thickness(80, 10, 0, 0)
            };
            HomeButton.Click += homeButtonClick;
            ContainerCanvas.Children.Add(HomeButton);

            BackButton = new CustomButton(viewPositionData)
            {
                Content = "Back",
                Margin = new Thickness(10, 10, 0, 0)
            };
            BackButton.Click += backButtonClick;
            ContainerCanvas.Children.Add(BackButton);
        }

        public void SetItemsVisibility(Visibility visibility, bool isHistoryEmpty)
        {
            Polygons.ForEach(cp => cp.Visibility = visibility);

            Visibility buttonVisibility = visibility;
            // The buttons are hidden when the history holds at most the home camera, even while
            // the polygons are shown.
            if (isHistoryEmpty)
            {
                buttonVisibility = Visibility.Hidden;
            }

            HomeButton.Visibility = BackButton.Visibility = buttonVisibility;
        }

        private void ContainerCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each scale factor is canvas size over reference size, so a 960 by 540 canvas gives
            // 960 / 1920 = 0.5 on both axes. The buttons are not rescaled.
            foreach (var polygon in Polygons)
            {
                polygon.SetRenderTransform(ContainerCanvas.RenderSize.Width / Utils.Constants.AbsoluteWidth,
                    ContainerCanvas.RenderSize.Height / Utils.Constants.AbsoluteHeight);
            }
        }

        public IEnumerator<FrameworkElement> GetEnumerator()
        {
            yield return ContainerCanvas;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
