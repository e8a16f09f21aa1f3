/*
 * Keeps the ordered list of motion series for one exercise, built in one of three ways: by copying
 * another list, by generating numbered defaults, or from saved template series whose angle is read
 * from their concrete type. Each constructor first sets the angle quantity and its names, then
 * builds the series collection, then computes the total Q2 string, and only then builds the
 * diagram, because the diagram reads that total. Changing quantity 1, changing an angle value or
 * adding a series rebuilds the diagram from the current collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using LorraZo.Model;
using static LorraZo.Model.Enums;

using LorraZo.DataAccess.Repositories;

namespace LorraZo.Main.ViewModel
{
    public class MotionSeriesListViewModel : SeriesListViewModelBase
    {
        /// <summary>
        /// Fixed height handed to every diagram built by this list.
        /// </summary>
        private const int CANVAS_HEIGHT = 60;

        #region variables
        private string _angleName;
        private string _angleShortName;
        private QuantityProperty _quantityAngleProp;
        #endregion variables

        #region constructors
        public MotionSeriesListViewModel(IContainerSeries parent, SeriesListViewModelBase seriesList)
            : base(parent, seriesList)
        {
            // The angle quantity and its names are copied only when the source is also a motion
            // list; otherwise those fields stay null.
            if (seriesList is MotionSeriesListViewModel)
            {
                _angleName = (seriesList as MotionSeriesListViewModel)._angleName;
                _angleShortName = (seriesList as MotionSeriesListViewModel)._angleShortName;

                _quantityAngleProp = (seriesList as MotionSeriesListViewModel)._quantityAngleProp;
            }

            _seriesList = new ObservableCollection<SeriesViewModelBase>();
            if (seriesList != null && seriesList.SeriesList != null)
            {
                // Each source series is rebuilt with this list as its parent and keeps its own
                // number; a source series of another type is passed on as null.
                foreach (SeriesViewModelBase ss in seriesList.SeriesList)
                {
                    MotionSeriesViewModel s = new MotionSeriesViewModel(this, ss.SeriesNr, ss as MotionSeriesViewModel);
                    if (s != null) _seriesList.Add(s);
                }
            }

            // Must run before the diagram is built, since the diagram is given TotalQ2String.
            _totalQ2String = SeriesListViewModelBase.CalculateTotalQ2String(_seriesList, this.Property2, _parent.SelectedPause);

            _diagramSeries = this.CreateDiagramSeriesViewModel();
        }
        public MotionSeriesListViewModel(IContainerSeries parent,
                            int machineID, int prop1Default, int prop2Default, int numSeries, TrainingExerciseViewModel exercise)
            : base(parent, machineID, exercise)
        {
            // Loaded first because both name lookups below need its QuantityID.
            _quantityAngleProp = SeriesListViewModelBase.FillAngleQuantity(machineID);

            // Both names are read inside one unit of work, which is disposed once they are read.
            using (new UnitOfWork())
            {
                _angleName = QuantityNameAbsolute(machineID, _quantityAngleProp.QuantityID);
                _angleShortName = QuantityShortNameAbsolute(machineID, _quantityAngleProp.QuantityID);
            }

            _seriesList = new ObservableCollection<SeriesViewModelBase>();
            // Series are numbered from 1, all share the two defaults and start at angle 0; for
            // example numSeries 3 gives series 1, 2 and 3, while 0 or less gives an empty list.
            for (int i = 1; i <= numSeries; i++)
            {
                MotionSeriesViewModel s = new MotionSeriesViewModel(this, i, prop1Default, prop2Default, 0);
                if (s != null) _seriesList.Add(s);
            }
            SetLastSeriesDeletable();
            SetSeriesNrVisibility();

            _totalQ2String = SeriesListViewModelBase.CalculateTotalQ2String(_seriesList, this.Property2, _parent.SelectedPause);

            _diagramSeries = this.CreateDiagramSeriesViewModel();
        }

        public MotionSeriesListViewModel(IContainerSeries parent,
                            int machineID, TrainingExerciseViewModel exercise, List<IFavSerie> serieses)
            : base(parent, machineID, exercise)
        {
            // With no templates the constructor returns early, so the angle quantity, names,
            // series list, total and diagram all stay unset.
            if (serieses == null)
                return;

            _quantityAngleProp = SeriesListViewModelBase.FillAngleQuantity(machineID);

            using (new UnitOfWork())
            {
                _angleName = QuantityNameAbsolute(machineID, _quantityAngleProp.QuantityID);
                _angleShortName = QuantityShortNameAbsolute(machineID, _quantityAngleProp.QuantityID);
            }

            _seriesList = new ObservableCollection<SeriesViewModelBase>();
            foreach (IFavSerie series in serieses)
            {
                int angle = GetFavAngle(series);
                // The saved SeqNr is kept as it is, not renumbered, and the angle depends on the
                // template's type.
                MotionSeriesViewModel s = new MotionSeriesViewModel(this, series.SeqNr, series.Target1, series.Target2, angle);
                if (s != null) _seriesList.Add(s);
            }
            SetLastSeriesDeletable();
            SetSeriesNrVisibility();

            _totalQ2String = SeriesListViewModelBase.CalculateTotalQ2String(_seriesList, this.Property2, _parent.SelectedPause);

            _diagramSeries = this.CreateDiagramSeriesViewModel();
        }
        #endregion constructors

        #region properties
        public string AngleHeader
        { get { return _angleName; } }

        public string AngleShortHeader
        { get { return _angleShortName; } }

        public QuantityProperty AngleProperty
        {
            get { return _quantityAngleProp; }
        }
        public override string SeriesNrHeader
        {
            get { return LorraZo.StringResource.Strings.Label_Step; }
        }
        #endregion properties

        #region public methods
        /// <summary>
        /// Stores the new quantity 1 info, pushes the value into every series, then assigns a newly
        /// built diagram to the field directly.
        /// </summary>
        public override void OnNewQuantity1(int newQ1Val, QuantityID q1, int machineID)
        {
            this.SetNewQ1Info(q1, machineID);

            if (_seriesList != null)
            {
                foreach (SeriesViewModelBase s in _seriesList)
                {
                    s.SetNewQ1Value(newQ1Val);
                }
            }

            this._diagramSeries = this.CreateDiagramSeriesViewModel();
        }

        /// <summary>
        /// An angle edit only redraws the diagram; the total Q2 string is not recalculated here.
        /// </summary>
        public void OnAngleValueChanged()
        {
            this.RefreshDiagram();
        }
        #endregion public methods

        #region private and protected methods
        /// <summary>
        /// Adds nothing once the count reaches _numSeriesMax. The new series is numbered count + 1
        /// and built from the series with the highest SeriesNr, which is null for an empty list;
        /// with 3 series, the new series is number 4 and is based on number 3.
        /// </summary>
        protected override void AddSeries()
        {
            int numSeries = _seriesList.Count;

            if (numSeries < _numSeriesMax)
            {
                SeriesViewModelBase srs = _seriesList.OrderBy(s => s.SeriesNr).LastOrDefault();
                MotionSeriesViewModel s = new MotionSeriesViewModel(this, numSeries + 1, srs as MotionSeriesViewModel);
                if (s != null) _seriesList.Add(s);

                this.OnSeriesCountChanged();
            }
        }

        protected override void RefreshDiagram()
        {
            // Replaces the diagram through the DiagramSeries property rather than the field.
            DiagramSeries = this.CreateDiagramSeriesViewModel();
        }
        private DiagramSeriesViewModel CreateDiagramSeriesViewModel()
        {
            // Any element that is not an ISeriesViewModel becomes a null entry in the list.
            List<ISeriesViewModel> list = _seriesList.ToList().
                                            ConvertAll<ISeriesViewModel>(s => s as ISeriesViewModel);

            return new DiagramMotionSeriesViewModel(
                                list,
                                _parent.SelectedPause,
                                this.Quantity2ShortHeader, this.Quantity1ShortHeader, this.TotalQ2String, this.AngleShortHeader,
                                CANVAS_HEIGHT);
        }

        /// <summary>
        /// Returns TargetAngle from the first matching template type, checked in this order; any
        /// other type gives 0.
        /// </summary>
        private int GetFavAngle(IFavSerie series)
        {
            if (series is FavMotionSerie) return (series as FavMotionSerie).TargetAngle;

            if (series is ConceptMotionSerie) return (series as ConceptMotionSerie).TargetAngle;

            if (series is QuickstartMotionSerie) return (series as QuickstartMotionSerie).TargetAngle;

            if (series is MotionSerie) return (series as MotionSerie).TargetAngle;

            return 0;
        }
        #endregion private and protected methods
    }
}
