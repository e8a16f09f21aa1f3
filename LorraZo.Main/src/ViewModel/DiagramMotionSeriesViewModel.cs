/*
 * Adds joint-angle bars to the load bar diagram by reusing the base layout of widths and gaps.
 * Only entries that are MotionSeriesViewModel get an angle bar. The angle range comes from the
 * first motion series, and the zero line lies at CANVAS_BORDER_TOP + AngleMax / (AngleMax −
 * AngleMin) × canvasHeight. Positive angles rise from that line and negative angles hang below it.
 * The base constructor runs first, so the load bars and their axis lines already exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorraZo.Business;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    public class DiagramMotionSeriesViewModel : DiagramSeriesViewModel
    {
        #region Data members
        private string _yAngleTitle;
        private int _yAngleMax;
        private int _yAnglePrec;
        private int _yAngleMin;
        private int _yAngleTotal;
        
        #endregion

        #region Construction

        public DiagramMotionSeriesViewModel(List<ISeriesViewModel> seriesList, int pauseVal, string xTitle, string yTitle, string totalQ2, string yAngleTitle, int canvasHeight)
            : base(seriesList, pauseVal, xTitle, yTitle, totalQ2, canvasHeight)
        {
            InitialiseAngleRectangles(seriesList, pauseVal, canvasHeight);
            InitialiseAngleLines(canvasHeight);
            InitialiseAngleLegends(yAngleTitle);
        }

        private ObservableCollection<RectangleViewModel> _angleRectangles = new ObservableCollection<RectangleViewModel>();
        private ObservableCollection<LineViewModel> _angleLines = new ObservableCollection<LineViewModel>();

        #endregion

        #region Initialisation
        /// <summary>
        /// Gaps are computed from the full series list, while bars come only from motion series.
        /// Example: AngleMax 90, AngleMin -30 and canvasHeight 240 put the zero line at 10 + 90/120
        /// × 240 = 190. An angle of 60 gives height 120 with its top at 70, and an angle of -30
        /// gives height 60 with its top at 190, ending at 250.
        /// </summary>
        private void InitialiseAngleRectangles(List<ISeriesViewModel> seriesList, int pauseVal, int canvasHeight)
        {
            List<MotionSeriesViewModel> motionSeriesList = new List<MotionSeriesViewModel>();

            if (seriesList != null)
            {
                foreach (ISeriesViewModel series in seriesList)
                {
                    if (series is MotionSeriesViewModel)
                        motionSeriesList.Add(series as MotionSeriesViewModel);
                }
            }
            

            // GetIndividicualValues
            double totalQ2AndPause, singlePause;
            GetTotalQ2AndArbitraryPause(seriesList, pauseVal, out totalQ2AndPause, out singlePause);

            _yAngleMax = motionSeriesList.FirstOrDefault().AngleMax;
            _yAngleMin = motionSeriesList.FirstOrDefault().AngleMin;
            _yAngleTotal = _yAngleMax - _yAngleMin;
            _yAnglePrec = motionSeriesList.FirstOrDefault().AnglePrec;


            double singlePauseWidthOnCanvas = GetCanvasWidthOfSegment(totalQ2AndPause, singlePause);

            double xCanvas = CANVAS_BORDER_LEFT;

            double zeroLineY = CANVAS_BORDER_TOP + (double)_yAngleMax / (double)_yAngleTotal * canvasHeight;

            if (motionSeriesList != null)
            {
                foreach (var motionSeries in motionSeriesList)
                {
                    double rectHeightCanvasAbs = (double)Math.Abs(motionSeries.AngleValue) / (double)_yAngleTotal * canvasHeight;

                    // Zero or negative angles start at the zero line and extend down. Positive
                    // angles end at it, so their top is the height above it.
                    double rectHeightCanvasRel = motionSeries.AngleValue <= 0 ? zeroLineY : zeroLineY - rectHeightCanvasAbs;

                    double rectWidthCanvas = GetCanvasWidthOfSegment(totalQ2AndPause, motionSeries.Quantity2Value);

                    RectangleViewModel angleRect = new RectangleViewModel(xCanvas, rectHeightCanvasRel, rectWidthCanvas, rectHeightCanvasAbs);
                    _angleRectangles.Add(angleRect);

                    xCanvas += rectWidthCanvas + singlePauseWidthOnCanvas;
                }
            }
        }

        private void InitialiseAngleLines(int canvasHeight)
        {
            // zeroLineY is the same zero line as in InitialiseAngleRectangles, truncated to int. For
            // the example range it is 190.
            int zeroLineY = (int)(CANVAS_BORDER_TOP + ((double)_yAngleMax / (double)_yAngleTotal) * (double)canvasHeight);
            // The y axis covers the full angle height, and the horizontal line marks angle zero
            // rather than the bottom.
            LineViewModel line = new LineViewModel(CANVAS_BORDER_LEFT, CANVAS_BORDER_TOP - 5, CANVAS_BORDER_LEFT, CANVAS_BORDER_TOP + canvasHeight);
            _angleLines.Add(line);
            line = new LineViewModel(CANVAS_BORDER_LEFT, zeroLineY, CANVAS_BORDER_LEFT + CANVAS_WIDTH + CANVAS_BORDER_RIGHT - 5, zeroLineY);
            _angleLines.Add(line);
        }
        
        private void InitialiseAngleLegends(string yAngleTitle)
        {
            _yAngleTitle = yAngleTitle;
        }
        #endregion

        #region Properties

        public ObservableCollection<RectangleViewModel> AngleRectangles 
        { 
            get { return _angleRectangles; } 
        }

        public ObservableCollection<LineViewModel> AngleLines 
        { 
            get { return _angleLines; } 
        }


        public string YAngleTitle 
        { 
            get { return _yAngleTitle; } 
        }

        public string YAngleMax
        {
            get
            {
                // Both angle labels use the first motion series' precision.
                return ConvertToDisplay.IntWithPrecisionToString(_yAngleMax, _yAnglePrec);
            }
        }

        public string YAngleMin
        {
            get
            {
                return ConvertToDisplay.IntWithPrecisionToString(_yAngleMin, _yAnglePrec);
            }
        }

        #endregion
    }
}
