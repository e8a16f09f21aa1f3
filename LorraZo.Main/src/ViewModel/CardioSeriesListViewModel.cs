/*
 * Holds a cardio exercise's numbered steps and the diagram drawn from them. Each constructor
 * builds the step list from a different source: an existing list, a default count or a favourite's
 * steps. It then computes the total quantity-2 text and the diagram from that list, using the
 * parent's selected pause. A change to quantity 1 or to the step count rebuilds the diagram from
 * the current list.
 */
using LorraZo.Model;
using static LorraZo.Model.CardioTest;
using static LorraZo.Model.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorraZo.Main.ViewModelHelper;
using LorraZo.StringResource;


namespace LorraZo.Main.ViewModel
{
    public class CardioSeriesListViewModel : SeriesListViewModelBase
    {
        #region Fields
        /// <summary>
        /// Height passed to every diagram this class builds.
        /// </summary>
        private const int CANVAS_HEIGHT = 100;
        #endregion // Fields


        #region Constructor

        public CardioSeriesListViewModel(IContainerSeries parent, SeriesListViewModelBase seriesList)
            : base(parent, seriesList)
        {
            // Copies each step of the given list into a new CardioSeriesViewModel owned by this
            // list, keeping its step number.
            _seriesList = new ObservableCollection<SeriesViewModelBase>();
            if (seriesList != null && seriesList.SeriesList != null)
            {
                foreach (SeriesViewModelBase serieView in seriesList.SeriesList)
                {
                    CardioSeriesViewModel serie = new CardioSeriesViewModel(this, serieView.SeriesNr, serieView as CardioSeriesViewModel);
                    if (serie != null)
                    {
                        _seriesList.Add(serie);
                    }
                }
            }

            _totalQ2String = SeriesListViewModelBase.CalculateTotalQ2String(_seriesList, this.Property2, _parent.SelectedPause);
            _diagramSeries = CreateDiagramSeriesViewModel();

        }

        public CardioSeriesListViewModel(IContainerSeries parent, int machineID, int prop1Default, int prop2Default, int numSeries, TrainingExerciseViewModel exercise)
            : base(parent, machineID, exercise)
        {
            {
                _seriesList = new ObservableCollection<SeriesViewModelBase>();
                // Steps are numbered from 1; a numSeries of 0 or less gives an empty list.
                for (int i = 1; i <= numSeries; i++)
                {
                    CardioSeriesViewModel serie = new CardioSeriesViewModel(this, i, prop1Default, prop2Default);
                    if (serie != null)
                    {
                        _seriesList.Add(serie);
                    }
                }
            }
            SetLastSeriesDeletable();
            SetSeriesNrVisibility();

            _totalQ2String = SeriesListViewModelBase.CalculateTotalQ2String(_seriesList, this.Property2, _parent.SelectedPause);
            _diagramSeries = CreateDiagramSeriesViewModel();
        }
                
        public CardioSeriesListViewModel(IContainerSeries parent, int machineID, TrainingExerciseViewModel exercise, List<IFavSerie> serieses)
            : base(parent, machineID, exercise)
         {
             // With no favourite steps, the constructor returns before it assigns _seriesList, the
             // total text or the diagram.
             if (serieses == null){
             return;
            }

             _seriesList = new ObservableCollection<SeriesViewModelBase>();
             foreach (IFavSerie fav in serieses)
             {
                 // Each favourite step keeps its stored sequence number and both targets.
                 CardioSeriesViewModel serie = new CardioSeriesViewModel(this, fav.SeqNr, fav.Target1, fav.Target2);
                 if (serie != null)
                 {
                     _seriesList.Add(serie);
                 }
             }
             SetLastSeriesDeletable();
             SetSeriesNrVisibility();

            _totalQ2String = SeriesListViewModelBase.CalculateTotalQ2String(_seriesList, this.Property2, _parent.SelectedPause);
            _diagramSeries = CreateDiagramSeriesViewModel();

         }
        #endregion // Constructor



        #region Properties

        public override string SeriesNrHeader { get { return Strings.Label_Step; } }

        
        #endregion //Properties

        #region Functions

        public override void OnNewQuantity1(int newQ1Val, QuantityID q1, int machineID)
        {
            // Every step gets the new quantity-1 value, then the diagram is rebuilt; the result
            // goes to the _diagramSeries field, not the DiagramSeries property that RefreshDiagram
            // uses.
            SetNewQ1Info(q1, machineID);
            if (_seriesList != null)
            {
                foreach (SeriesViewModelBase series in _seriesList)
                {
                    series.SetNewQ1Value(newQ1Val);
                }
            }

            _diagramSeries = CreateDiagramSeriesViewModel();
        }
       
        

        #endregion // Functions

        #region View Commands
        protected override void AddSeries()
        {
            int seriesCount = _seriesList.Count;
            // Nothing is added once _numSeriesMax steps exist.
            if (seriesCount < _numSeriesMax)
            {
                // The new step copies the highest-numbered step and is numbered count plus one;
                // with steps 1 to 3 it becomes step 4 with step 3's values.
                SeriesViewModelBase lastSeries = _seriesList.OrderBy(s => s.SeriesNr).LastOrDefault();
                CardioSeriesViewModel serie = new CardioSeriesViewModel(this, seriesCount + 1,lastSeries as CardioSeriesViewModel);
                if (serie != null)
                {
                    _seriesList.Add(serie);
                }
                OnSeriesCountChanged();
            }
        }
               

        protected override void RefreshDiagram()
        {
            DiagramSeries = CreateDiagramSeriesViewModel();
        }

        private DiagramSeriesViewModel CreateDiagramSeriesViewModel()
        {
            // Copies the steps into a new list of ISeriesViewModel, so the diagram gets its own
            // list and not the observable collection.
            var series = _seriesList.ToList().ConvertAll <ISeriesViewModel>(s => s); 

            return new DiagramSeriesViewModel(series, _parent.SelectedPause, Quantity2ShortHeader, Quantity1ShortHeader, TotalQ2String, CANVAS_HEIGHT);
        }

        #endregion //View Commands
    }
}
