/*
 * Plots hex-encoded samples from a string queue as a scrolling line graph on a canvas. Callers
 * fill DataQueue and call drawFrame repeatedly. Each call takes one frame of samples, turns each
 * into a canvas Y coordinate and appends them at increasing X. Points go into Polyline segments of
 * about segmentSize points, each chained to the previous segment's last point so the trace looks
 * continuous. When X reaches maxPoints the canvas is cleared and drawing restarts at the left
 * edge, while the SizeChanged handler rescales the background grid tile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Timers;

namespace GaldeTec
{
    /// <summary>
    /// Interaction logic for PolylineGraph.xaml
    /// </summary>
    public partial class PolylineGraph : UserControl
    {
        // Set X and Y Scale Factors
        private uint xValue;
        private double xScaleFactor;
        private double yScaleFactor;
        private uint pointsPerFrame;
        private uint sampleRate;
        private uint segmentSize;
        private uint maxPoints;
        private uint defaultHeight;
        private uint defaultWidth;
        private uint[] heightValues = new uint[6] { 25, 52, 103, 205, 410, 820 };
        private uint[] widthValues = new uint[11] { 50, 100, 250, 1000, 2000, 3000, 4500, 6000, 8000, 10000, 12000 };
        /// <summary>
        /// Always the Points collection of the newest segment line, so adding to it extends the
        /// visible trace.
        /// </summary>
        private PointCollection graphPoints;
        public Polyline myLine;
        private int dcOffset;
        private double lineThickness;
        /// <summary>
        /// Holds one hex string per sample, consumed in FIFO order by drawFrame; 50000 is only the
        /// initial capacity.
        /// </summary>
        private Queue<string> dataQueue;

        /// <summary>
        /// Generic constructor for our graph control.
        /// </summary>
        public PolylineGraph()
        {
            InitializeComponent();
            xValue = 0;
            this.xScaleFactor = 1; //340 Max Seconds per Width
            this.yScaleFactor = 20; //22 is max height at x1 sample rate
            this.sampleRate = 1000; // Default Sample Rate
            this.pointsPerFrame = 16; // Default Points per Frame
            this.segmentSize = 128; // Default Points per Segment
            this.maxPoints = 3008; // Default Max Points on the X-Axis
            this.lineThickness = 1;
            this.defaultHeight = 205;
            // Width equals maxPoints, so at xScaleFactor 1 one full sweep of 3008 points spans the
            // canvas exactly.
            this.defaultWidth = maxPoints;
            this.dataQueue = new Queue<string>(50000);
            this.graphPoints = new PointCollection();
            // Goes through the graphLine property into myLine; this line is never added to the
            // canvas, and its empty Points keeps the first segment from linking to it.
            this.graphLine = new Polyline();
            graphCanvas.Height = defaultHeight;
            graphCanvas.Width = defaultWidth;
            this.dcOffset = 0;
        }

        public Canvas GraphCanvas
        {
            get { return this.graphCanvas; }
            set { this.graphCanvas = value; }
        }

        public uint[] HeightValues
        {
            get { return this.heightValues; }
        }

        public uint[] WidthValues
        {
            get { return this.widthValues; }
        }

        public double LineThickness
        {
            get { return lineThickness; }
            set { lineThickness = value; }
        }

        public uint xVal
        {
            get { return this.xValue; }
            set { this.xValue = value; }
        }

        public double XScaleFactor
        {
            get { return this.xScaleFactor; }
            set { this.xScaleFactor = value; }
        }

        public double YScaleFactor
        {
            get { return this.yScaleFactor; }
            set { this.yScaleFactor = value; }
        }

        public uint SegmentSize
        {
            get { return this.segmentSize; }
            set { this.segmentSize = value; }
        }

        public uint MaxPoints
        {
            get { return this.maxPoints; }
            set { this.maxPoints = value; }
        }

        public uint SampleRate
        {
            get { return this.sampleRate; }
            set { this.sampleRate = value; }
        }

        public PointCollection pointCollection
        {
            get { return this.graphPoints; }
            set { this.graphPoints = value; }
        }

        public Polyline graphLine
        {
            get { return this.myLine; }
            set { this.myLine = value; }
        }

        public Queue<string> DataQueue
        {
            get { return this.dataQueue; }
            set { this.dataQueue = value; }
        }

        public int DcOffset
        {
            get { return this.dcOffset; }
            set { this.dcOffset = value; }
        }

        public uint PointsPerFrame
        {
            get { return this.pointsPerFrame; }
            set { this.pointsPerFrame = value; }
        }

        /// <summary>
        /// Used to graph the current point data.
        /// </summary>
        public void drawFrame()
        {
            // The whole frame is converted before anything is drawn, so a bad entry returns
            // without adding any point of that frame.
            double[] pointData = new double[pointsPerFrame];
            ulong pointValue = 0;
            double pointValueDouble = 0;
            string dataToConvert = "";
            // With fewer queued entries than pointsPerFrame nothing is dequeued; the data waits
            // for a later call.
            if (dataQueue.Count >= pointsPerFrame)
            {
                for (int i = 0; i < pointsPerFrame; i++)
                {

                    try
                    {
                        dataToConvert = dataQueue.Dequeue();
                        // An empty or non-hex string aborts the whole frame after the earlier
                        // entries were already dequeued.
                        if (dataToConvert.Equals(""))
                        {
                            MessageBox.Show("Data Error");
                            return;
                        }
                        // Parsed as hexadecimal, e.g. "3E8" gives 1000.
                        pointValue = ulong.Parse(dataToConvert, NumberStyles.HexNumber);
                    }
                    catch (Exception error)
                    {
                        error.ToString();
                        MessageBox.Show("Data Error");
                        return;
                    }
                    pointValueDouble = Convert.ToDouble(pointValue);
                    pointValueDouble /= yScaleFactor;
                    // Canvas Y grows downward, so subtracting from the height plots larger values
                    // higher; e.g. 1000 / 20 = 50, and 205 - 50 = 155.
                    pointValueDouble = graphCanvas.Height - pointValueDouble;
                    // A positive dcOffset shifts the whole trace down by that many units.
                    pointValueDouble += dcOffset;
                    pointData[i] = pointValueDouble;
                }
                // Checked only at the start of a frame, so a boundary falls on a segment edge only
                // when it lines up with frame starts; with the defaults (16 per frame, 128 per
                // segment) a new segment begins every 8 frames.
                if ((xVal == 0) || (xVal % segmentSize == 0) || (xVal % maxPoints == 0))
                {
                    // Room for the carried-over link point plus segmentSize new points.
                    graphPoints = new PointCollection((int)segmentSize + 1);
                    // xVal != 0 skips the link after a wrap, so a new sweep does not draw a line
                    // back from the right edge.
                    if ((myLine != null) && myLine.Points.Count > 0 && xVal != 0)
                    {
                        graphPoints.Add(myLine.Points[myLine.Points.Count - 1]); // Link between point segments and sine waves.
                    }
                    myLine = new Polyline();
                    myLine.Stroke = Brushes.RoyalBlue;
                    myLine.StrokeThickness = lineThickness;
                    myLine.HorizontalAlignment = HorizontalAlignment.Left;
                    myLine.VerticalAlignment = VerticalAlignment.Top;
                    myLine.Stretch = Stretch.None;
                    myLine.SnapsToDevicePixels = true;
                    myLine.Points = graphPoints;
                    graphCanvas.Children.Add(myLine);
                }
                for (int i = 0; i < pointData.Length; i++)
                {
                    // X is the sample index divided by xScaleFactor; with a factor of 2, 3008
                    // samples span 1504 units.
                    graphPoints.Add(new Point(xVal / xScaleFactor, pointData[i]));
                    xVal += 1;
                    // Reaching maxPoints ends the sweep and drops any remaining points of this
                    // frame; with the defaults 3008 = 188 × 16, so the wrap falls exactly at a
                    // frame end.
                    if ((xVal % maxPoints == 0))
                    {
                        // Removes every segment line; the next drawFrame call sees xVal 0 and
                        // starts a fresh segment.
                        graphCanvas.Children.Clear();
                        xVal = 0;
                        return;
                    }

                }
            }
        }
        /// <summary>
        /// Adjusts the GUI when size changes are made by the user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The canvas background must be an ImageBrush or this cast throws.
            ImageBrush gridFill = (ImageBrush)graphCanvas.Background;
            // Below 1000 wide the tile is a tenth of the width and a fifth of the height, giving a
            // 10 by 5 grid; e.g. 800 by 400 yields 80 by 40 tiles, while wider views use a fixed
            // 30 by 30 tile.
            if (vBox.ActualWidth < 1000)
                gridFill.Viewport = new Rect(0, 0, vBox.ActualWidth / 10, vBox.ActualHeight / 5);
            else
                gridFill.Viewport = new Rect(0, 0, 30, 30);
        }
    }
}
