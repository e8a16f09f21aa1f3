/*
 * Holds the list of strength series for one exercise and derives from it a total-Q2 text and a
 * bar-diagram view model. The list can be built in three ways: by copying another list, by
 * generating a number of series from default values, or from stored favourite series. Every
 * constructor computes the total string before the diagram, because the diagram is given
 * TotalQ2String as one of its inputs. New Q1 values from the device go into every series, and the
 * diagram is rebuilt each time. AddSeries adds a copy of the highest-numbered series, up to
 * _numSeriesMax.
 */
using LorraZo.Model;
using static LorraZo.Model.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace LorraZo.Main.ViewModel
{
	/*===========================================================================
	 * CLASS StrengthSeriesListViewModel
	 *=========================================================================*/
	public class StrengthSeriesListViewModel : SeriesListViewModelBase
	{
		// the height of the canvas is equal to max. Q2 (e.g. 100 kg)
		private const int CANVAS_HEIGHT = 100;


		/*=======================================================================
		 * CONSTRUCTOR
		 *=====================================================================*/
		// from newly parsed plan
		public StrengthSeriesListViewModel(IContainerSeries parent, 
			SeriesListViewModelBase seriesList)
			: base(parent, seriesList)
		{
			// Copies each series with its own SeriesNr and makes this list its parent. A null
			// source, or a source with a null inner list, leaves this collection empty.
			_seriesList = new ObservableCollection<SeriesViewModelBase>();

			if (seriesList != null && seriesList.SeriesList != null)
			{
				foreach (SeriesViewModelBase svm in seriesList.SeriesList)
				{
					var series = new StrengthSeriesViewModel(this, svm.SeriesNr, 
						svm as StrengthSeriesViewModel);

					if (series != null)
						_seriesList.Add(series);
				}
			}

			// The total depends on the series values, Property2 and the pause currently selected
			// in the parent.
			_totalQ2String = CalculateTotalQ2String(_seriesList, Property2, _parent.SelectedPause);
			_diagramSeries = CreateDiagramSeriesViewModel();
		}


		// create from default values of exercise
		public StrengthSeriesListViewModel(IContainerSeries parent, 
			int machineID,
			int prop1Default,
			int prop2Default,
			int numSeries,
			TrainingExerciseViewModel exercise)
			: base(parent, machineID, exercise)
		{
			_seriesList = new ObservableCollection<SeriesViewModelBase>();

			// Series are numbered from 1, so numSeries = 3 gives series 1, 2 and 3, all starting
			// at prop1Default and prop2Default. A value of 0 or less gives an empty list.
			for (int i = 1; i <= numSeries; i++)
			{
				var series = new StrengthSeriesViewModel(this, i, prop1Default, prop2Default);

				if (series != null)
					_seriesList.Add(series);
			}

			SetLastSeriesDeletable();
			SetSeriesNrVisibility();

			_totalQ2String = CalculateTotalQ2String(_seriesList, Property2, _parent.SelectedPause);
			_diagramSeries = CreateDiagramSeriesViewModel();
		}


		// create from serieses
		public StrengthSeriesListViewModel(IContainerSeries parent,
			int machineID, TrainingExerciseViewModel exercise, List<IFavSerie> serieses)
			: base(parent, machineID, exercise)
		{	
			// A null list returns before anything is assigned here, so the series list, total
			// string and diagram are all left unset by this constructor.
			if (serieses == null)
				return;

			_seriesList = new ObservableCollection<SeriesViewModelBase>();

			foreach (IFavSerie ifs in serieses)
			{
				// Each series keeps its stored SeqNr instead of being renumbered, and takes its
				// starting values from Target1 and Target2.
				var series = new StrengthSeriesViewModel(this, ifs.SeqNr, ifs.Target1, ifs.Target2);

				if (series != null)
					_seriesList.Add(series);
			}

			SetLastSeriesDeletable();
			SetSeriesNrVisibility();
	
			_totalQ2String = CalculateTotalQ2String(_seriesList, Property2, _parent.SelectedPause);
			_diagramSeries = CreateDiagramSeriesViewModel();
		}


		/*=======================================================================
		 * EVENT HANDLERS
		 *=====================================================================*/
		/// <summary>
		/// when device handler got a new q1 value, update series value
		/// </summary>
		public override void OnNewQuantity1(int newQ1Val, QuantityID q1, int machineID)
		{
			// The quantity and machine information is recorded first, then the value is applied to
			// every series.
			SetNewQ1Info(q1, machineID);

			if (_seriesList != null)
			{
				foreach (SeriesViewModelBase s in _seriesList)
				{
					s.SetNewQ1Value(newQ1Val);
				}
			}

			// recalculate for bars in diagram
			_diagramSeries = CreateDiagramSeriesViewModel();
		}


		#region PRIVATE FUNCTIONS
		/// <summary>
		/// add another series from previous plan/series
		/// </summary>
		protected override void AddSeries()
		{
			int count = _seriesList.Count;

			if (count < _numSeriesMax)
			{
				// The template is the series with the highest SeriesNr, which need not be the one
				// added last. LastOrDefault gives null when the list is empty.
				SeriesViewModelBase lastSeries = _seriesList.OrderBy(s => s.SeriesNr).LastOrDefault();

				// The new number is count + 1. With 3 series, the new one is series 4 and copies
				// the values of the highest-numbered series.
				var series = new StrengthSeriesViewModel(
					this, count + 1, lastSeries as StrengthSeriesViewModel);

				if (series != null)
					_seriesList.Add(series);

				// Called only when a series was actually added, that is, while the count is below
				// the maximum.
				OnSeriesCountChanged();
			}
		}


		protected override void RefreshDiagram()
		{
			// Assigns through the DiagramSeries property, whereas the constructors and
			// OnNewQuantity1 write the field directly.
			DiagramSeries = CreateDiagramSeriesViewModel();
		}

		private DiagramSeriesViewModel CreateDiagramSeriesViewModel()
		{
			// Extended mode is off only when the second quantity is GRIP_ID.
			bool isExtended = (Property2.QuantityID != QuantityID.GRIP_ID);

			// The series are copied into a new list typed as the interface the diagram takes, so
			// later changes to the collection do not change this list.
			List<ISeriesViewModel> list = _seriesList.ToList().ConvertAll<ISeriesViewModel>(s => s);

			// The canvas height of 100 makes the diagram's vertical scale match a maximum Q2 of
			// 100.
			return new DiagramSeriesViewModel(
				list, 
				_parent.SelectedPause,
				Quantity2ShortHeader, 
				Quantity1ShortHeader, 
				TotalQ2String, 
				CANVAS_HEIGHT, 
				isExtended);
		}
		#endregion PRIVATE FUNCTIONS
	}
}
