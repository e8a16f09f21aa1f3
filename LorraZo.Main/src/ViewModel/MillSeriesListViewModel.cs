/*
 * Builds and keeps the ordered list of mill training series for one machine; each series has two
 * quantity targets and an angle target. Three constructors fill the list: by copying another
 * series list, by creating a given number of identical default series, or from stored favourite
 * series. After filling, each computes the total string for the second quantity with the parent's
 * selected pause, then builds a DiagramSeriesViewModel from the list. Both steps read the list, so
 * they must come after it is filled. Later edits of the first quantity, added series and refresh
 * requests rebuild the diagram from the current list.
 */
using System.Collections.Generic;
using System.Linq;

using System.Collections.ObjectModel;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    public class MillSeriesListViewModel : SeriesListViewModelBase
    {
        #region member

        /// <summary>
        /// Fixed height passed to every diagram this list creates.
        /// </summary>
        private const int CANVAS_HEIGHT = 100;

        /// <summary>
        /// Header text of the absolute angle quantity, copied from a source mill list or looked up
        /// by machine.
        /// </summary>
        private string _angleName;
        
        /// <summary>
        /// The angle property that may exist
        /// </summary>
        private QuantityProperty _quantityAngleProp;

        #endregion member

        #region constructors

        /// <summary>
        /// Constructor to create mill seriesList based on an existing seriesList (e.g. protocol)
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="seriesList"></param>
        public MillSeriesListViewModel(IContainerSeries parent, SeriesListViewModelBase seriesList) 
            : base(parent, seriesList)
        {
            // copy angle quantity, only if it was a mill series list
            if (seriesList is MillSeriesListViewModel)
            {
                // The angle name and property are taken from the source rather than reloaded for a
                // machine; a source that is not a mill list leaves both unset.
                _angleName = (seriesList as MillSeriesListViewModel)._angleName;
                _quantityAngleProp = (seriesList as MillSeriesListViewModel)._quantityAngleProp;
            }
            
            // A new collection is built, so the series objects of the source are not reused.
            _seriesList = new ObservableCollection<SeriesViewModelBase>();

            // create a series list with copied values of an existing series list
            if (seriesList != null && seriesList.SeriesList != null)
            {
                // Each copy keeps the source's SeriesNr; a source series that is not a
                // MillSeriesViewModel is passed on as null.
                foreach (var olds in seriesList.SeriesList)
                {
                    var series = new MillSeriesViewModel(this, olds.SeriesNr, olds as MillSeriesViewModel);
                    if (series != null)
                    {
                        _seriesList.Add(series);
                    }
                }
            }
            // The total and the diagram are computed only after all series exist, since both read
            // _seriesList.
            _totalQ2String = CalculateTotalQ2String(_seriesList, Property2, _parent.SelectedPause);
            _diagramSeries = CreateDiagramSeriesViewModel();
        }

        /// <summary>
        /// Constructor to create mill seriesList with given values -> used in follow up
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="prop1Default"></param>
        /// <param name="prop2Default"></param>
        /// <param name="numSeries"></param>
        public MillSeriesListViewModel(IContainerSeries parent, int machineID, int prop1Default, int prop2Default,
            int numSeries,TrainingExerciseViewModel exercise)
            :base(parent, machineID, exercise)
        {
            // The angle quantity is resolved from the machine first, because its QuantityID is
            // needed for the header name.
            _quantityAngleProp = FillAngleQuantity(machineID);

            using (var uow = new LorraZo.DataAccess.Repositories.UnitOfWork())
            {
                _angleName = QuantityNameAbsolute(machineID, _quantityAngleProp.QuantityID);
            }

            _seriesList = new ObservableCollection<SeriesViewModelBase>();

            // create the serieslist
            MillSeriesViewModel series;
            // Every default series starts at angle 0 with the same two targets. Example: numSeries
            // 3 creates series 1, 2 and 3; a value of 0 or less leaves the list empty.
            int defAngle = 0;
            for (int i = 1; i <= numSeries; i++)
            {
                series = new MillSeriesViewModel(this, i, prop1Default, prop2Default, defAngle);
                if (series != null)
                {
                    _seriesList.Add(series);
                }
            }

            // Once the list is complete, the deletable last series and the visibility of series
            // numbers are recalculated for the whole list.
            SetLastSeriesDeletable();
            SetSeriesNrVisibility();

            _totalQ2String = CalculateTotalQ2String(_seriesList, Property2, _parent.SelectedPause);
            _diagramSeries = CreateDiagramSeriesViewModel();
        }

        /// <summary>
        /// constructor to create mill seriesList based on a given favorite mill serieslist
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="machineID"></param>
        /// <param name="exercise"></param>
        /// <param name="serieses"></param>
        public MillSeriesListViewModel(IContainerSeries parent, int machineID, TrainingExerciseViewModel exercise, List<IFavSerie> serieses)
            : base(parent, machineID, exercise)
        {
            // Without favourites the constructor stops here, leaving the angle data, series list,
            // total and diagram unset.
            if (serieses == null)
            {
                return;
            }

            _quantityAngleProp = FillAngleQuantity(machineID);

            using (var uow = new LorraZo.DataAccess.Repositories.UnitOfWork())
            {
                _angleName = QuantityNameAbsolute(machineID, _quantityAngleProp.QuantityID);
            }

            _seriesList = new ObservableCollection<SeriesViewModelBase>();

            // create the serieslist
            MillSeriesViewModel series;
            int defAngle;
            foreach (var favserie in serieses)
            {
                // The angle depends on the concrete favourite type, and the series number comes
                // from SeqNr as stored, without renumbering.
                defAngle = GetFavAngle(favserie);
                series = new MillSeriesViewModel(this, favserie.SeqNr,
                        favserie.Target1, favserie.Target2, defAngle);
                if (series != null)
                {
                    _seriesList.Add(series);
                }
            }

            SetLastSeriesDeletable();
            SetSeriesNrVisibility();

            _totalQ2String = CalculateTotalQ2String(_seriesList, Property2, _parent.SelectedPause);
            _diagramSeries = CreateDiagramSeriesViewModel();
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Gets the header string for Angle (absolute)
        /// </summary>
        public string AngleHeader
        {
            get
            {
                return _angleName;
            }
        }

        /// <summary>
        /// Gets the angle quantityproperty (if existing)
        /// </summary>
        public QuantityProperty AngleProperty
        {
            get { return _quantityAngleProp; }
        }

        /// <summary>
        /// Gets the group header for series one group value
        /// </summary>
        public override string SeriesNrHeader
        {
            get { return LorraZo.StringResource.Strings.Label_Step; }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Respond if the series quantity value changes -> set all series to the new value.
        /// </summary>
        /// <param name="newQ1Val">new quantity value</param>
        public override void OnNewQuantity1(int newQ1Val, QuantityID q1, int machineID)
        {
            // The quantity info is updated first, then every series gets the new value, and the
            // diagram is rebuilt last so that it reflects both.
            SetNewQ1Info(q1, machineID);
            //Set the values
            if (_seriesList != null)
            {
                foreach (var serie in _seriesList)
                {
                    serie.SetNewQ1Value(newQ1Val);
                }
            }
            // Assigns the field directly, whereas RefreshDiagram goes through the DiagramSeries
            // property.
            _diagramSeries = CreateDiagramSeriesViewModel();
        }

        /// <summary>
        /// Adds one new series to the patient series List. Buisiness rules are observed.
        /// basics are set, serieslist is re-assessed.
        /// </summary>
        protected override void AddSeries()
        {
            int count = _seriesList.Count;
            // Adds only below _numSeriesMax; at the maximum the call does nothing and sends no
            // notification.
            if (count < _numSeriesMax)
            {
                // get the last of all series
                var firstSeries = _seriesList.OrderBy(s => s.SeriesNr).LastOrDefault();
                // The new series copies the values of the one with the highest SeriesNr and gets
                // number count + 1. Example: with series 1 to 3 present, series 4 is added as a
                // copy of series 3; on an empty list the source passed is null.
                var newSeries = new MillSeriesViewModel(this, (count + 1), firstSeries as MillSeriesViewModel);
                if (newSeries != null)
                {
                    _seriesList.Add(newSeries);
                }
                // notify that series list changed (to reassess DeleteButton)
                OnSeriesCountChanged();
            }
        }

        protected override void RefreshDiagram()
        {
            // Replaces the diagram through the DiagramSeries property rather than the field.
            DiagramSeries = CreateDiagramSeriesViewModel();
        }
        

        private DiagramSeriesViewModel CreateDiagramSeriesViewModel()
        {
            // Takes a snapshot of the current series as a new list, where items that are not
            // ISeriesViewModel become null; the headers are passed second quantity first, then
            // first quantity.
            var seriesList = _seriesList.ToList().ConvertAll(s => s as ISeriesViewModel);
            return new DiagramSeriesViewModel(seriesList, _parent.SelectedPause,
                                              Quantity2ShortHeader, Quantity1ShortHeader,
                                              TotalQ2String, CANVAS_HEIGHT);
        }

        private int GetFavAngle(IFavSerie series)
        {
            // The first matching favourite type supplies TargetAngle; any other IFavSerie gives
            // angle 0.
            if (series is FavMillSerie)
            {
                return (series as FavMillSerie).TargetAngle;
            }
            else if (series is ConceptMillSerie)
            {
                return (series as ConceptMillSerie).TargetAngle;
            }
            else if (series is QuickstartMillSerie)
            {
                return (series as QuickstartMillSerie).TargetAngle;
            }
            else if (series is MillSerie)
            {
                return (series as MillSerie).TargetAngle;
            }
            return 0;
        }
        #endregion methods

    }
}
