/*
 * A canvas editor for polygons drawn over a camera image, with each polygon's corners shown as
 * small circular handles. In Draw mode, left clicks add corners to the polygon in progress, and a
 * right click closes it once it has at least three points and starts a new one. In Edit mode,
 * dragging a handle moves the matching corner. Each handle's GeometryTag stores its polygon's Id
 * and corner index, which is how handles and polygon points, both plain children of WorkingCanvas,
 * stay linked. Context menus delete a polygon or link a camera chosen through CameraPickerService.
 * Every change raises DrawingEditChanged.
 */
using SuspectTracking.Admin.Enums;
using SuspectTracking.Admin.Services;
using SuspectTracking.Models;
using SuspectTracking.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SuspectTracking.Admin.Views.UserControls
{
    public partial class RuntimeRoundedCornersUserControl : UserControl, IDisposable
    {
        /// <summary>
        /// Defaults to Edit, the enum's zero value, which matches txtEdit being made bold in the
        /// constructor.
        /// </summary>
        private CanvasMode mode;
        /// <summary>
        /// The polygon in progress; it is always on the canvas and is replaced by a fresh one each
        /// time it is closed.
        /// </summary>
        private CustomPolygon polygon;
        /// <summary>
        /// The handle being dragged; it is set on mouse down over a handle and cleared on any mouse
        /// up.
        /// </summary>
        private Path selectedCornerEllipse;

        public event EventHandler DrawingEditChanged;

        public RuntimeRoundedCornersUserControl()
        {
            InitializeComponent();
            // An empty polygon is placed on the canvas at once, so the first Draw click has a
            // target.
            InitializeCurrentlyDrawnPolygon();
            txtEdit.FontWeight = FontWeights.Bold;
        }

        internal void InitializeCanvas(List<CustomPolygonData> data)
        {
            foreach (CustomPolygonData polygonData in data)
            {
                CustomPolygon polygon = new CustomPolygon(polygonData);

                polygon.ContextMenuOpening += Polygon_ContextMenuOpening;
                // Loaded polygons get the same menu entries as newly drawn ones.
                polygon.ContextMenu.Items.Add(Helpers.GetMenuItem("Delete Polygon", polygon, DeletePolygon_Click));
                polygon.ContextMenu.Items.Add(Helpers.GetMenuItem("Link Camera", polygon, LinkCamera_Click));

                // Guid.Empty means no linked camera. Otherwise a separator and a name entry with a
                // null tag are added; LinkCamera_Click finds that entry by its null tag.
                if (polygonData.CameraId != Guid.Empty)
                {
                    polygon.ContextMenu.Items.Add(new Separator());
                    polygon.ContextMenu.Items.Add(Helpers.GetMenuItem(polygonData.CameraName, null, null, false));
                    polygon.CameraId = polygonData.CameraId;
                    polygon.CameraName = polygonData.CameraName;
                }

                WorkingCanvas.Children.Add(polygon);

                // Handle i carries index i, so dragging it later writes back to Points[i] of this
                // polygon.
                for (int i = 0; i < polygonData.Points.Count; i++)
                {
                    WorkingCanvas.Children.Add(GetCornerEllipse(Point.Parse(polygonData.Points[i]), polygon.Id, i));
                }
            }
        }

        public List<CustomPolygonData> ToCustomPolygonData()
        {
            // Closed polygons only; the polygon in progress is never closed while it is on the
            // canvas, so it is always skipped.
            return WorkingCanvas.Children.OfType<CustomPolygon>().Where(poly => poly.IsClosed).Select(poly => poly.ToCustomPolygonData()).ToList();
        }

        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (mode == CanvasMode.Draw)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    Point clickedPoint = e.GetPosition(WorkingCanvas);

                    // The index is Points.Count before the Add. For example, the third click gets
                    // index 2, the slot the point then occupies.
                    WorkingCanvas.Children.Add(GetCornerEllipse(clickedPoint, polygon.Id, polygon.Points.Count));
                    polygon.Points.Add(clickedPoint);

                    // The mode switch is locked while a polygon is half drawn, and unlocked when
                    // it is closed.
                    cbMode.IsEnabled = false;
                    FireDrawEditChanged();
                }
                else if (e.ChangedButton == MouseButton.Right)
                {
                    // With two or fewer points, a right click does nothing and the polygon stays
                    // open.
                    if (polygon.Points.Count > 2)
                    {
                        polygon.IsClosed = true;
                        // The mode is still Draw here, so every Path and Polygon child is hidden,
                        // including the handles just placed. They show again when Edit is chosen.
                        ChangeCanvasVisibility();
                        // Added after the hide pass, so the new empty polygon keeps its default
                        // visibility.
                        InitializeCurrentlyDrawnPolygon();
                        cbMode.IsEnabled = true;
                        FireDrawEditChanged();
                    }
                }
            }
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (mode == CanvasMode.Edit)
            {
                // A drag only happens after mouse down on a handle has set this field.
                if (selectedCornerEllipse == null)
                {
                    return;
                }

                Point point = e.GetPosition(WorkingCanvas);

                if (selectedCornerEllipse.Data is EllipseGeometry geometry)
                {
                    // Mutating the geometry in place moves the drawn handle without replacing the
                    // Path.
                    geometry.Center = point;

                    // Update polygon state.
                    GeometryTag tag = selectedCornerEllipse.Tag as GeometryTag;
                    // The handle's tag leads back to its polygon by Id, and its index names the
                    // point to move.
                    CustomPolygon selectedPolygon = WorkingCanvas.Children.OfType<CustomPolygon>().FirstOrDefault(x => x.Id == tag.Id);
                    selectedPolygon.Points[tag.Index] = point;

                    // Raised on every mouse move during a drag, so listeners get many events for
                    // one drag.
                    FireDrawEditChanged();
                }
            }
        }
        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing here as well ends the drag when the button is released off the handle, for
            // example after a fast move.
            selectedCornerEllipse = null;
        }
        private void CornerEllipseMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Path)
            {
                selectedCornerEllipse = null;
            }
        }
        private void CornerEllipseMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Path selectedPath)
            {
                this.selectedCornerEllipse = selectedPath;
            }
        }
        private static void CornerEllipseMouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Path selectedPath)
            {
                if (selectedPath.Data is EllipseGeometry geometry)
                {
                    // Returns to the normal radius of 4 set in GetCornerEllipse.
                    geometry.RadiusX = 4;
                    geometry.RadiusY = geometry.RadiusX;
                }
            }
        }
        private static void CornerEllipseMouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Path selectedPath)
            {
                if (selectedPath.Data is EllipseGeometry geometry)
                {
                    // Hovered handles grow to radius 6 so they are easier to grab.
                    geometry.RadiusX = 6;
                    geometry.RadiusY = geometry.RadiusX;
                }
            }
        }

        private Path GetCornerEllipse(Point point, Guid polygonId, int index)
        {
            EllipseGeometry geometry = new EllipseGeometry()
            {
                Center = point,
                RadiusX = 4
            };
            geometry.RadiusY = geometry.RadiusX;

            Path path = new Path()
            {
                Data = geometry,
                Fill = Helpers.GetBrush(),
            };
            path.MouseDown += CornerEllipseMouseDown;
            path.MouseUp += CornerEllipseMouseUp;
            path.MouseEnter += CornerEllipseMouseEnter;
            path.MouseLeave += CornerEllipseMouseLeave;
            // This tag is what links the handle back to its polygon and corner, for both dragging
            // and deletion.
            path.Tag = new GeometryTag(polygonId, index);
            return path;
        }

        private void cbMode_Checked(object sender, RoutedEventArgs e)
        {
            // Checked means Draw, unchecked means Edit.
            mode = cbMode.IsChecked.Value ? CanvasMode.Draw : CanvasMode.Edit;
            switch (mode)
            {
                case CanvasMode.Edit:
                    txtEdit.FontWeight = FontWeights.Bold;
                    txtDraw.FontWeight = FontWeights.Normal;
                    break;
                case CanvasMode.Draw:
                    txtEdit.FontWeight = FontWeights.Normal;
                    txtDraw.FontWeight = FontWeights.Bold;
                    break;
            }
            ChangeCanvasVisibility();
        }

        private void ChangeCanvasVisibility()
        {
            // Switching to Draw hides every Path and Polygon already on the canvas. Handles
            // created afterwards keep their default visibility, so only the shape being drawn
            // shows.
            foreach (Shape child in WorkingCanvas.Children)
            {
                if (child is Path || child is Polygon)
                {
                    switch (mode)
                    {
                        case CanvasMode.Edit:
                            child.Visibility = Visibility.Visible;
                            break;
                        case CanvasMode.Draw:
                            child.Visibility = Visibility.Hidden;
                            break;
                    }
                }
            }
        }

        private void LinkCamera_Click(object sender, RoutedEventArgs e)
        {
            (string name, Guid id) = CameraPickerService.GetCamera();
            // Guid.Empty means the picker was cancelled or nothing was chosen, so the existing
            // link is kept.
            if (id != Guid.Empty && sender is MenuItem menuItem)
            {
                if (menuItem.Tag is CustomPolygon customPolygon)
                {
                    if (customPolygon.HasRelatedCamera())
                    {
                        // The old camera entry is the menu item with a null tag, and it is removed
                        // with the first separator, so relinking replaces the entries instead of
                        // stacking them.
                        MenuItem existingCameraMenuItem = customPolygon.ContextMenu.Items.OfType<MenuItem>().FirstOrDefault(i => i.Tag == null);
                        Separator separator = customPolygon.ContextMenu.Items.OfType<Separator>().FirstOrDefault();
                        customPolygon.ContextMenu.Items.Remove(existingCameraMenuItem);
                        customPolygon.ContextMenu.Items.Remove(separator);
                    }
                    customPolygon.ContextMenu.Items.Add(new Separator());
                    customPolygon.ContextMenu.Items.Add(Helpers.GetMenuItem(name, null, null, false));
                    customPolygon.CameraId = id;
                    customPolygon.CameraName = name;

                    FireDrawEditChanged();
                }
            }
        }

        private void DeletePolygon_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem selectedMenuItem)
            {
                var polygonToBeDeleted = selectedMenuItem.Tag as CustomPolygon;
                if (polygonToBeDeleted != null)
                {
                    // The canvas is searched by Id, and then every handle whose tag carries that
                    // Id is removed. ToArray copies the matches so the children collection can
                    // change during the loop.
                    UIElement polygon = WorkingCanvas.Children.OfType<CustomPolygon>().FirstOrDefault(x => x.Id == polygonToBeDeleted.Id);
                    WorkingCanvas.Children.Remove(polygon);
                    foreach (Path path in WorkingCanvas.Children.OfType<Path>().Where(p => p.Tag is GeometryTag geometryTag && geometryTag.Id == polygonToBeDeleted.Id).ToArray())
                    {
                        WorkingCanvas.Children.Remove(path);
                    }

                    FireDrawEditChanged();
                }
            }
        }

        private void InitializeCurrentlyDrawnPolygon()
        {
            // Points start empty; the menu matches that of loaded polygons.
            polygon = new CustomPolygon();
            polygon.ContextMenuOpening += Polygon_ContextMenuOpening;
            polygon.ContextMenu.Items.Add(Helpers.GetMenuItem("Delete Polygon", polygon, DeletePolygon_Click));
            polygon.ContextMenu.Items.Add(Helpers.GetMenuItem("Link Camera", polygon, LinkCamera_Click));
            WorkingCanvas.Children.Add(polygon);
        }

        private void Polygon_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Handled in Draw mode suppresses the menu, so a right click there only closes the
            // polygon in progress.
            e.Handled = mode == CanvasMode.Draw;
        }

        private void FireDrawEditChanged()
        {
            // Listeners get null event args.
            DrawingEditChanged?.Invoke(this, null);
        }

        public void Dispose()
        {
            // Handlers are detached from every handle and polygon before the canvas is emptied.
            foreach (var path in WorkingCanvas.Children.OfType<Path>())
            {
                path.MouseDown -= CornerEllipseMouseDown;
                path.MouseUp -= CornerEllipseMouseUp;
                path.MouseEnter -= CornerEllipseMouseEnter;
                path.MouseLeave -= CornerEllipseMouseLeave;
            }
            foreach (CustomPolygon polygon in WorkingCanvas.Children.OfType<CustomPolygon>())
            {
                polygon.ContextMenuOpening -= Polygon_ContextMenuOpening;
            }
            WorkingCanvas.Children.Clear();
        }
    }
}
