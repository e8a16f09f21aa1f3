/*
 * Lays out a bar diagram on a canvas whose origin is the top-left corner, with one bar per series.
 * Each bar's width is proportional to its Quantity2Value, and its height is proportional to its
 * Quantity1Value relative to the largest Quantity1Value. When a pause value is given and there are
 * two or more series, 25% extra width is added and split evenly into gaps between the bars. Axis
 * lines sit at the bottom baseline, and optional divider lines cut each bar into Quantity2Value
 * equal parts. The static width helpers are shared with DiagramMotionSeriesViewModel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorraZo.Business;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    public class DiagramSeriesViewModel : ViewModelBase
    {
        #region Data members

        // Diagram settings; Canvas: (0,0) is in TopLeft!!!
        protected const int Y_AXIS_MINIMUM = 0;
        /// <summary>
        /// The shared width that bars and gaps together fill.
        /// </summary>
        protected const int CANVAS_WIDTH = 400;

        protected const int CANVAS_BORDER_LEFT = 0;
        protected const int CANVAS_BORDER_TOP = 10;
        protected const int CANVAS_BORDER_RIGHT = 10;
        protected const int CANVAS_BORDER_BOTTOM = 0;

        /// <summary>
        /// Total width is 1.25 times the summed Quantity2Value when gaps are drawn.
        /// </summary>
        private const double DIAGRAM_FREESPACE_FACTOR = 1.25;

        // Legend
        private string _yTitle;
        private string _xTitle;
        private string _totalQ2;

        private int _Q1Max;
        private int _Q1Prec;

        private int _canvasHeight;

        #endregion

        #region Construction

        public DiagramSeriesViewModel(List<ISeriesViewModel> seriesList, int pauseVal, string xTitle, string yTitle, string totalQ2, int canvasHeight)
            : this(seriesList, pauseVal, xTitle, yTitle, totalQ2, canvasHeight, false)
        { }

        /// <summary>
        /// _canvasHeight must be set before the rectangles are built, and the rectangles must exist
        /// before the intermediate lines, which read them.
        /// </summary>
        public DiagramSeriesViewModel(List<ISeriesViewModel> seriesList, int pauseVal, string xTitle, string yTitle, string totalQ2, int canvasHeight, bool intermediateLines)
        {
            _canvasHeight = canvasHeight;
            InitialiseRectangles(seriesList, pauseVal);
            InitialiseLines();
            InitialiseLegends(xTitle, yTitle, totalQ2);

            if (intermediateLines)
            {
                InitialiseIntermediateLines(seriesList);
            }

        }

        private ObservableCollection<RectangleViewModel> _rectangles = new ObservableCollection<RectangleViewModel>();
        private ObservableCollection<LineViewModel> _lines = new ObservableCollection<LineViewModel>();
        #endregion

        #region Initialisation

        /// <summary>
        /// Example: Quantity1Value 50 and 100, Quantity2Value 4 and 4, a nonzero pause, and
        /// canvasHeight 200. The total is 10 and each gap is 2, so the gap is 80 wide and each bar
        /// 160 wide. The bars start at x 0 and 240; heights are 100 and 200, and their tops are at
        /// y 110 and 10.
        /// </summary>
        private void InitialiseRectangles(List<ISeriesViewModel> seriesList, int pauseVal)
        {
            // GetIndividicualValues
            double totalQ2AndPause, singlePause;
            GetTotalQ2AndArbitraryPause(seriesList, pauseVal, out totalQ2AndPause, out singlePause);

            _Q1Max = seriesList.Max(s => s.Quantity1Value);

            // The axis label precision comes from the first series only.
            _Q1Prec = seriesList.FirstOrDefault().Quantity1Prec;

            double singlePauseWidthOnCanvas = GetCanvasWidthOfSegment(totalQ2AndPause, singlePause);
            
            double xCanvas = CANVAS_BORDER_LEFT;
            
            if (seriesList != null)
            {
                foreach (ISeriesViewModel series in seriesList)
                {
                    double rectHeightCanvasAbs = _Q1Max == 0 ? 0 : (double)series.Quantity1Value / (double)_Q1Max * _canvasHeight;
                    // Canvas y grows downwards, so the top is the baseline (CANVAS_BORDER_TOP +
                    // _canvasHeight) minus the bar height.
                    double rectHeightCanvasRel = CANVAS_BORDER_TOP + _canvasHeight - rectHeightCanvasAbs;

                    double rectWidthCanvas = GetCanvasWidthOfSegment(totalQ2AndPause, series.Quantity2Value);

                    RectangleViewModel rect = new RectangleViewModel(xCanvas, rectHeightCanvasRel, rectWidthCanvas, rectHeightCanvasAbs);
                    _rectangles.Add(rect);

                    xCanvas += rectWidthCanvas + singlePauseWidthOnCanvas;
                }
            }
        }

        private void InitialiseLines()
        {
            // The y axis starts 5 above the top border and ends at the baseline. The x axis runs
            // along the baseline and stops 5 short of the right border.
            LineViewModel line = new LineViewModel(CANVAS_BORDER_LEFT, CANVAS_BORDER_TOP - 5, CANVAS_BORDER_LEFT, CANVAS_BORDER_TOP + _canvasHeight);
            _lines.Add(line);
            line = new LineViewModel(CANVAS_BORDER_LEFT, CANVAS_BORDER_TOP + _canvasHeight, CANVAS_BORDER_LEFT + CANVAS_WIDTH + CANVAS_BORDER_RIGHT - 5, CANVAS_BORDER_TOP + _canvasHeight);
            _lines.Add(line);
        }

        private void InitialiseLegends(string xTitle, string yTitle, string totalQ2)
        {
            _xTitle = xTitle;
            _yTitle = yTitle;
            _totalQ2 = Strings.Quantity_Total + ": " + totalQ2;
        }

        /// <summary>
        /// Draws Quantity2Value minus 1 evenly spaced dividers inside each bar; for example, a
        /// 160-wide bar with 4 parts gets lines at +40, +80 and +120. Bars and series are matched
        /// by index, and values of 0 or 1 draw nothing. An exception is logged and stops the
        /// remaining lines.
        /// </summary>
        private void InitialiseIntermediateLines(List<ISeriesViewModel> seriesList)
        {
            try
            {
                for (int i = 0; i < _rectangles.Count; i++)
                {
                    var rect = _rectangles[i];
                    var series = seriesList[i];

                    double lineDist = rect.Width / series.Quantity2Value;

                    double lineYBegin = rect.Y;
                    double lineYEnd = lineYBegin + rect.Height;

                    double lineX = rect.X;
                    for (int k = 1; k < series.Quantity2Value; k++)
                    {
                        lineX += lineDist;
                        LineViewModel line = new LineViewModel(lineX, lineYBegin, lineX, lineYEnd);
                        _lines.Add(line);
                    }
                }
            }
            catch (System.Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// Only whether pauseVal is zero matters; its size does not change any width. Example: 3
        /// series summing to 12 give a total of 15 and a gap of 1.5 each, and with one series the
        /// total stays 12 with no gap.
        /// </summary>
        protected static void GetTotalQ2AndArbitraryPause(List<ISeriesViewModel> seriesList, int pauseVal, out double totalQ2AndPause,out double singlePause)
        {
            int totalQ2 = seriesList.Sum(s => s.Quantity2Value);

            if (pauseVal != 0 && seriesList.Count > 1)
            {
                // Pat. may do more with training than diagram shows, so there is some available space in the canvas
                totalQ2AndPause = DIAGRAM_FREESPACE_FACTOR * totalQ2;

                // Subtract the quantities are unchanged by users
                double allBeforeDistributed = (totalQ2AndPause - totalQ2);

                singlePause = allBeforeDistributed / (seriesList.Count - 1);
            }
            else // No changes if pausetime or serie length = 1
            {
                totalQ2AndPause = totalQ2;
                singlePause = 0d;
            }
        }

        /// <summary>
        /// Scales segment against allSegments onto the 400 canvas width. A zero segment returns 0
        /// directly.
        /// </summary>
        protected static double GetCanvasWidthOfSegment(double allSegments, double segment) 
        {
            return segment == 0 ? 0 : segment / allSegments * CANVAS_WIDTH;
        }

        #endregion


        #region Properties

        public ObservableCollection<RectangleViewModel> Rectangles 
        { 
            get { return _rectangles; } 
        }

        public ObservableCollection<LineViewModel> Lines 
        { 
            get { return _lines; } 
        }

        public string YTitle 
        { 
            get { return _yTitle; }
        }

        public string XTitle 
        { 
            get { return _xTitle; } 
        }

        public string TotalQ2String
        {
            get { return _totalQ2; }
        }

        public string YMax
        {
            get
            {
                // The largest Quantity1Value formatted with the first series' precision.
                return ConvertToDisplay.IntWithPrecisionToString(_Q1Max, _Q1Prec);
            }
        }

        public int YMin 
        { 
            get { return Y_AXIS_MINIMUM; } 
        }

        public int CanvasHeight
        { 
            // Includes the top border, so the drawn height exceeds canvasHeight by 10.
            get { return _canvasHeight + CANVAS_BORDER_TOP; }
        }

        public int CanvasWidth 
        { 
            // 400 + 0 + 10 = 410.
            get { return CANVAS_WIDTH + CANVAS_BORDER_LEFT + CANVAS_BORDER_RIGHT; } 
        }

        #endregion
    }
}
