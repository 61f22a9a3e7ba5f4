using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using SuspectTracking.Background;
using SuspectTracking.Utils;

namespace SuspectTracking.Models
{
    /// <summary>
    /// Stored form of a zone: geometry and points as invariant-culture strings, plus the camera the
    /// zone leads to.
    /// </summary>
    public class CustomPolygonData
    {
        public Guid PolygonId { get; set; }
        public string Geometry { get; set; }

        public List<string> Points { get; set; }

        public Guid CameraId { get; set; }
        public string CameraName { get; set; }
    }

    /// <summary>
    /// Pairs an id with an index.
    /// </summary>
    public class GeometryTag
    {
        public GeometryTag(Guid id, int index)
        {
            Id = id;
            Index = index;
        }

        public Guid Id { get; private set; }
        public int Index { get; private set; }
    }

    /// <summary>
    /// Zone drawn as a path built from Points, with dashed stroke and half-transparent fill.
    /// </summary>
    public class CustomPolygon : Shape
    {
        private readonly Path path;

        private PointCollection points;
        private bool isClosed;

        public CustomPolygon()
        {
            Id = Guid.NewGuid();
            var pathGeometry = new PathGeometry();
            // RedrawShape and AddPointToPath always use Figures[0], so this figure must exist
            // before Points is set.
            pathGeometry.Figures.Add(new PathFigure());
            path = new Path { Data = pathGeometry };

            Points = new PointCollection();

            var brush = Helpers.GetBrush();
            Stroke = brush;
            Fill = brush;

            StrokeThickness = 1;
            Opacity = 0.5;
            StrokeDashArray = new DoubleCollection { 3, 3 };

            ContextMenu = new ContextMenu();
        }

        public CustomPolygon(CustomPolygonData data, ViewPositionData viewPositionData) : this(data)
        {
            ViewPositionData = viewPositionData;
        }

        /// <summary>
        /// Constructs a new custom polygon from the given data.
        /// </summary>
        /// <param name="data">The data from which the polygon is constructed.</param>
        public CustomPolygon(CustomPolygonData data)
        {
            Id = data.PolygonId;

            // Parses the stored geometry and adds an empty figure only when it has none; RedrawShape
            // redraws Figures[0], which is the first parsed figure when the stored geometry has one.
            var pathGeometry = PathGeometry.CreateFromGeometry(Geometry.Parse(data.Geometry));
            if (pathGeometry.Figures.Count == 0)
            {
                pathGeometry.Figures.Add(new PathFigure());
            }

            path = new Path { Data = pathGeometry };

            // Setting Points redraws once; isClosed is still false here, so that first draw leaves
            // the shape open until IsClosed is set below.
            Points = new PointCollection(data.Points.Select(p => Point.Parse(p)));
            // Set through the property, so the loaded zone is redrawn closed at once.
            IsClosed = true;

            // An empty camera id or name in the data leaves the zone without a target camera.
            if (data.CameraId != Guid.Empty)
            {
                CameraId = data.CameraId;
            }

            if (!string.IsNullOrEmpty(data.CameraName))
            {
                CameraName = data.CameraName;
                ToolTip = new ToolTip
                {
                    Content = data.CameraName,
                    Background = Helpers.GetBrush(),
                    Opacity = 0.8
                };
                // 500 ms delay and 2000 ms display for the target camera name.
                ToolTipService.SetInitialShowDelay(this, 500);
                ToolTipService.SetShowDuration(this, 2000);
            }

            var brush = Helpers.GetBrush();
            Stroke = brush;
            Fill = brush;

            StrokeThickness = 1;
            Opacity = 0.5;
            StrokeDashArray = new DoubleCollection { 3, 3 };

            ContextMenu = new ContextMenu();
        }

        public void SetRenderTransform(double scaleX, double scaleY)
        {
            // Scales the stored 1920x1080 geometry to the view, e.g. a 960x540 canvas gives 0.5 on
            // both axes.
            path.Data.Transform = new ScaleTransform(scaleX, scaleY);
        }

        /// <summary>
        /// A zone leads somewhere only when both the camera id and the name are set.
        /// </summary>
        public bool HasRelatedCamera()
        {
            return CameraId != Guid.Empty && !string.IsNullOrEmpty(CameraName);
        }

        public Guid Id { get; }
        public Guid CameraId { get; set; }
        public string CameraName { get; set; }
        public ViewPositionData ViewPositionData { get; private set; }

        public PointCollection Points
        {
            get
            {
                return points;
            }
            set
            {
                // The Changed handler follows the collection, so only the current one redraws.
                if (points != null)
                {
                    points.Changed -= Points_Changed;
                }
                points = value;
                points.Changed += Points_Changed;
                RedrawShape();
            }
        }

        public bool IsClosed
        {
            get
            {
                return isClosed;
            }
            set
            {
                isClosed = value;
                RedrawShape();
            }
        }

        public Geometry Data
        {
            get
            {
                return path.Data;
            }
        }

        /// <summary>
        /// Returns the geometry defining the polygon.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                return path.Data;
            }
        }

        /// <summary>
        /// This method controls the drawing and shaping of the CustomPolygon instance.
        /// </summary>
        private void RedrawShape()
        {
            if (path.Data is PathGeometry geometry)
            {
                // Clears and rebuilds the segments from Points every time; the start point is
                // overwritten by the first point.
                var pathFigure = geometry.Figures[0];

                pathFigure.Segments.Clear();

                for (int i = 0; i < Points.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // Add the starting point.
                            AddPointToPath(Points[i]);
                            break;
                        case 1:
                            // Add the first middle point.
                            AddPointToPath(Points[i], Points[i - 1]);
                            break;
                        default:
                            // Add the rest of the middle points.
                            AddPointToPath(Points[i], Points[i - 1], Points[i - 2]);
                            break;
                    }
                }

                if (IsClosed)
                {
                    CloseFigure(pathFigure);
                }
            }
        }

        /// <summary>
        /// This method adds the points of the polygon to the path defined by the Figures property of the PathGeometry instance named path.
        /// </summary>
        /// <param name="currentPoint">The current Point.</param>
        /// <param name="prevPoint">The previous Point.</param>
        /// <param name="prevPrevPoint">The second to last Point.</param>
        private void AddPointToPath(Point currentPoint, Point? prevPoint = null, Point? prevPrevPoint = null)
        {
            // Guard against an empty point list.
            if (Points.Count == 0)
            {
                return;
            }

            if (path.Data is PathGeometry geometry)
            {
                var pathFigure = geometry.Figures[0];

                // Begins the figure at the first point.
                if (prevPoint == null)
                {
                    pathFigure.StartPoint = currentPoint;
                    return;
                }

                // Draws a line from the first point to the second point.
                if (prevPrevPoint == null)
                {
                    var segment = new LineSegment { Point = currentPoint };
                    pathFigure.Segments.Add(segment);
                    return;
                }

                // Draws lines for the middle points.
                ConnectLinePoints(pathFigure, prevPrevPoint.Value, prevPoint.Value, currentPoint);
            }
        }

        /// <summary>
        /// Shapes and closes the figure.
        /// </summary>
        private void CloseFigure(PathFigure pathFigure)
        {
            // Fewer than three points cannot be closed and stay an open line.
            if (Points.Count < 3)
            {
                return;
            }

            // With portion 1 this is Points[0]; with portion 0 startPoint is Points[0] too, so the
            // curve ends where it starts.
            var connectPoint = GetPointAtDistance(Points[Points.Count - 1], Points[0], false);
            var startPoint = GetPointAtDistance(Points[0], Points[1], true);

            // Connect the last Point to the first Point.
            ConnectLinePoints(pathFigure, Points[Points.Count - 2], Points[Points.Count - 1], connectPoint);

            // Connect the first Point to the second Point.
            var segment = new QuadraticBezierSegment
            {
                Point1 = Points[0],
                Point2 = startPoint
            };
            pathFigure.Segments.Add(segment);

            // Set the starting point of the Polygon.
            pathFigure.StartPoint = startPoint;
        }

        private static void ConnectLinePoints(PathFigure pathFigure, Point p1, Point p2, Point p3)
        {
            // End the last line at the second point.
            var p = GetPointAtDistance(p1, p2, false);
            var lastItemIndex = pathFigure.Segments.Count - 1;
            ((LineSegment)pathFigure.Segments[lastItemIndex]).Point = p;
            var segment = new LineSegment { Point = p3 };
            pathFigure.Segments.Add(segment);
        }

        /// <summary>
        /// Gets a point on the line between the given points.
        /// </summary>
        /// <param name="p1">The first point.</param>
        /// <param name="p2">The second point.</param>
        /// <param name="firstPoint">Is this the first point? (or the second point)</param>
        private static Point GetPointAtDistance(Point p1, Point p2, bool firstPoint)
        {
            // Only the end points are returned: false gives p2 and true gives p1, e.g.
            // (0,0),(10,4),false gives (10,4).
            double portion = !firstPoint ? 1 : 0;
            double x = p1.X + (portion * (p2.X - p1.X));
            double y = p1.Y + (portion * (p2.Y - p1.Y));

            return new Point(x, y);
        }

        private void Points_Changed(object sender, EventArgs e)
        {
            RedrawShape();
        }

        public CustomPolygonData ToCustomPolygonData()
        {
            return new CustomPolygonData
            {
                PolygonId = Id,
                CameraId = CameraId,
                CameraName = CameraName,
                Geometry = path.Data.ToString(CultureInfo.InvariantCulture),
                Points = new List<string>(Points.Select(p => p.ToString(CultureInfo.InvariantCulture)))
            };
        }

        public void Dispose()
        {
        }
    }
}
