/*
 * Keeps graph view models for test results. They sit in separate strength, cardio, mill, motion
 * and manual collections, plus one strength overview graph. Every series created is recorded as a
 * GraphInfo in a single shared list, and that list is the only link from a graph's ID back to its
 * test, quantity and kind. New graph IDs, lookups and deletions all go through it. Callers add one
 * graph per test item and quantity, then refresh or remove points across all collections, and
 * rebuild the overview from whichever single-series strength graphs are registered. Missing names
 * fall back to an empty string or the enum name instead of failing.
 */
using LorraZo.Common;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace LorraZo.Main.ViewModel
{
    public class GraphTestResultsViewModel : ViewModelBase
    {
        /// <summary>
        /// Lookup tables from the caller, held by reference, so later changes the caller makes to
        /// them are seen here.
        /// </summary>
        private readonly Dictionary<int, String> _ExerciseID_TestName;
        private readonly Dictionary<int, String> _ExtraID_TestName;
        private readonly Dictionary<QuantityID, string> _QuantityID_DisplayName;
        /// <summary>
        /// Maps a test result ID to its occasion number (SeqNr). RecreateStrengthOverviewGraph
        /// indexes it directly, so every selected result ID must be a key.
        /// </summary>
        private readonly Dictionary<int, int> _TestResultID_SeqNr;
        /// <summary>
        /// Done date per SeqNr, used as the X value of placeholder points in the overview. A SeqNr
        /// missing here makes the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, DateTime> _SeqNr_DoneDate;
        /// <summary>
        /// Registry with one entry per series: graph ID, series kind, quantity, single or all
        /// series, and test ID. A single-series graph has one entry; the overview has one per line.
        /// </summary>
        private List<GraphInfo> _graphCollectionInfo;
        /// <summary>
        /// Holds at most one graph, because each rebuild clears it before adding.
        /// </summary>
        private ObservableCollection<GraphDataViewModel> _strengthOverviewCollection;
        /// <summary>
        /// One collection per test group. A graph lands in one of them according to its item's
        /// SeriesType, and the point, delete and conversion methods walk all five.
        /// </summary>
        private ObservableCollection<GraphDataViewModel> _strengthGraphCollection;
        private ObservableCollection<GraphDataViewModel> _cardioGraphCollection;
        private ObservableCollection<GraphDataViewModel> _millGraphCollection;
        private ObservableCollection<GraphDataViewModel> _motionGraphCollection;
        private ObservableCollection<GraphDataViewModel> _manualGraphCollection;
        /// <summary>
        /// Series type given to new single-series graphs, and applied to the existing ones when it
        /// changes.
        /// </summary>
        private GraphSeriesType _graphSeriesType;
        private string X_AXIS_TITLE = Strings.Label_Test;

        /// <summary>
        /// Stores the lookups and the starting series type, and creates empty collections so the
        /// properties return empty collections, not null, right after construction.
        /// </summary>
        public GraphTestResultsViewModel(Dictionary<int, String> exerciseID_TestName, 
                                        Dictionary<int, String> extraID_TestName,
                                        Dictionary<QuantityID, String> quantityID_DisplayName,
                                        Dictionary<int, int> testResultID_SeqNr, 
                                        Dictionary<int, DateTime> seqNr_DoneDate,
                                        GraphSeriesType graphSeriesType)
        {
            _ExerciseID_TestName = exerciseID_TestName;
            _ExtraID_TestName = extraID_TestName;
            _QuantityID_DisplayName = quantityID_DisplayName;
            _TestResultID_SeqNr = testResultID_SeqNr;
            _SeqNr_DoneDate = seqNr_DoneDate;
            _graphSeriesType = graphSeriesType;
            _graphCollectionInfo = new List<GraphInfo>();
            _strengthOverviewCollection = new ObservableCollection<GraphDataViewModel>();
            _strengthGraphCollection = new ObservableCollection<GraphDataViewModel>();
            _cardioGraphCollection = new ObservableCollection<GraphDataViewModel>();
            _millGraphCollection = new ObservableCollection<GraphDataViewModel>();
            _motionGraphCollection = new ObservableCollection<GraphDataViewModel>();
            _manualGraphCollection = new ObservableCollection<GraphDataViewModel>();
        }

        /// <summary>
        /// Builds one graph for the item and quantity, with points limited to the selected results,
        /// and adds it to the collection for its SeriesType. Extra items go to the manual
        /// collection only when their TestGroup is Manual. ContainsGraph is raised afterwards so
        /// bindings re-check whether any graph exists.
        /// </summary>
        public void AddSingleSeriesGraph(IGraphPoints graphPoints, GraphTestItem item, 
                                         FilterQuantity quantity, List<int> selectedTestResults)
        {
            GraphDataViewModel graph = CreateSingleSeriesGraph(graphPoints, item, quantity, selectedTestResults);
            if (graph == null) return;
            switch (item.SeriesType)
            {
                case SeriesType.NONE: 
                        if (item.TestGroup == TestGroup.MANUAL)
                        {
                            if (_manualGraphCollection == null)
                                _manualGraphCollection = new ObservableCollection<GraphDataViewModel>();
                            _manualGraphCollection.Add(graph);
                        }                     
                        break; 
                case SeriesType.SERIES_STRENGTH: 
                        if (_strengthGraphCollection == null)
                            _strengthGraphCollection = new ObservableCollection<GraphDataViewModel>();
                        _strengthGraphCollection.Add(graph); 
                        break;
                case SeriesType.SERIES_MILL: 
                        if (_millGraphCollection == null)
                            _millGraphCollection = new ObservableCollection<GraphDataViewModel>();
                        _millGraphCollection.Add(graph); 
                        break;
                case SeriesType.SERIES_CARDIO:
                        if (_cardioGraphCollection == null)
                            _cardioGraphCollection = new ObservableCollection<GraphDataViewModel>();
                        _cardioGraphCollection.Add(graph); 
                        break;
                case SeriesType.SERIES_MOTION:
                        if (_motionGraphCollection == null)
                            _motionGraphCollection = new ObservableCollection<GraphDataViewModel>();
                        _motionGraphCollection.Add(graph); 
                        break;    
                default:
                    break;
            }
            OnPropertyChanged("ContainsGraph");
        }

        /// <summary>
        /// Removes every single-series graph of the item's test, whatever its quantity, together
        /// with their GraphInfo entries.
        /// </summary>
        public void DeleteSingleSeriesGraphs(GraphTestItem item)
        {
            // Starts as a new empty collection. For an Extra item outside the manual group, or an
            // unhandled SeriesType, the search below finds nothing and no graph is touched.
            var graphs = new ObservableCollection<GraphDataViewModel>();
            switch (item.SeriesType)
            {
                case SeriesType.NONE: 
                        if (item.TestGroup == TestGroup.MANUAL)
                            graphs = _manualGraphCollection;
                        break;
                case SeriesType.SERIES_STRENGTH: graphs = _strengthGraphCollection; break;
                case SeriesType.SERIES_MILL: graphs = _millGraphCollection; break;
                case SeriesType.SERIES_CARDIO: graphs = _cardioGraphCollection; break;
                case SeriesType.SERIES_MOTION: graphs = _motionGraphCollection; break;
                default:
                    break;
            }
            //Find all graphs with one series
            List<GraphDataViewModel> graphsDelete = FindGraphsByInfo(graphs, item.SeriesType, GraphNumSeries.SINGLE, item.TestItemID);
            // FindGraphsByInfo returns null for an empty collection, hence this check.
            if (graphsDelete != null)
            {
                // The list is a separate copy made with ToList, so removing from the collection
                // inside this loop does not disturb the enumeration.
                foreach (var graph in graphsDelete)
                {
                    DeleteSingleSeriesGraphFromCollection(graphs, graph);
                }
            }
            OnPropertyChanged("ContainsGraph");
        }

        /// <summary>
        /// Removes only the graph for one quantity of the item. If no GraphInfo matches, the
        /// looked-up ID defaults to 0, while IDs handed out here start at 1. No graph is found, and
        /// the null is ignored on removal.
        /// </summary>
        public void DeleteSingleSeriesGraph(GraphTestItem item, QuantityID quantityID)
        {
            var graphs = new ObservableCollection<GraphDataViewModel>();
            switch (item.SeriesType)
            {
                case SeriesType.NONE:
                    if (item.TestGroup == TestGroup.MANUAL)
                        graphs = _manualGraphCollection;
                    break;
                case SeriesType.SERIES_STRENGTH: graphs = _strengthGraphCollection; break;
                case SeriesType.SERIES_MILL: graphs = _millGraphCollection; break;
                case SeriesType.SERIES_CARDIO: graphs = _cardioGraphCollection; break;
                case SeriesType.SERIES_MOTION: graphs = _motionGraphCollection; break;
                default:
                    break;
            }
            //Find first graph with one series for this quantity
            GraphDataViewModel graphDelete = FindFirstGraphByInfo(graphs, item.SeriesType, GraphNumSeries.SINGLE, item.TestItemID, quantityID);
            DeleteSingleSeriesGraphFromCollection(graphs, graphDelete);
            OnPropertyChanged("ContainsGraph");
        }

        /// <summary>
        /// Refreshes every single-series graph after the selection changes. Each collection is
        /// refilled from its matching source, so the five sources must line up with the five
        /// collections in this order. An empty collection returns before its source is used, so a
        /// null source only matters when its collection holds graphs. The overview is not refreshed
        /// here.
        /// </summary>
        public void AddPoint(IGraphPoints strengthDetails, IGraphPoints cardioDetails,
                             IGraphPoints millDetails, IGraphPoints motionDetails, IGraphPoints manualDetails, 
                             List<int> selectedTestResults)
        {
            //One series graphs
            UpdateSingleSeriesPoints(_strengthGraphCollection, strengthDetails, selectedTestResults);
            UpdateSingleSeriesPoints(_cardioGraphCollection, cardioDetails, selectedTestResults);
            UpdateSingleSeriesPoints(_millGraphCollection, millDetails, selectedTestResults);
            UpdateSingleSeriesPoints(_motionGraphCollection, motionDetails, selectedTestResults);
            UpdateSingleSeriesPoints(_manualGraphCollection, manualDetails, selectedTestResults);
        }

        /// <summary>
        /// Drops one occasion's point from the first series of every single-series graph; graphs
        /// without that SeqNr are left as they are. The strength overview is not touched and has to
        /// be rebuilt on its own.
        /// </summary>
        public void DeletePoint(int seqNr)
        {
            //One series graphs
            DeleteSingleSeriesPoint(_strengthGraphCollection, seqNr);
            DeleteSingleSeriesPoint(_cardioGraphCollection, seqNr);
            DeleteSingleSeriesPoint(_millGraphCollection, seqNr);
            DeleteSingleSeriesPoint(_motionGraphCollection, seqNr);
            DeleteSingleSeriesPoint(_manualGraphCollection, seqNr);
        }

        /// <summary>
        /// Discards the current overview and builds a fresh one with one line per registered
        /// single-series strength test, in ascending test ID order. Each line gets one point per
        /// selected occasion in SeqNr order, so all lines share the same X positions.
        /// </summary>
        public void RecreateStrengthOverviewGraph(IGraphPoints strengthDetails, List<int> selectedTestResults)
        {
            DeleteStrengthOverviewGraph();

            //Find which tests we need graphs created for
            var uniqueTests = _graphCollectionInfo.Where(g => g.TypeSeries == SeriesType.SERIES_STRENGTH &&
                                                              g.NumSeries == GraphNumSeries.SINGLE)
                                                  .Select(g => g.TestID).OrderBy(t => t).ToList();
            // Without strength graphs, the old overview is already gone and no new one is made, so
            // the collection stays empty and OverviewHasMultipleSeries is not raised.
            if (uniqueTests == null || uniqueTests.Count == 0) return;

            //Create overview graph
            if (_strengthOverviewCollection == null)
                _strengthOverviewCollection = new ObservableCollection<GraphDataViewModel>();
            SeriesType typeSeries = SeriesType.SERIES_STRENGTH;
            GraphNumSeries numSeries = GraphNumSeries.MULTIPLE;
            // The overview always charts weight as a line, whatever the current series type.
            QuantityID quantity = QuantityID.F_KG;
            GraphSeriesType graphSeriesType = GraphSeriesType.LINE;
            // The old overview's GraphInfo entries were removed above, so this ID is derived from
            // the remaining graphs only. Every line added below shares this one ID.
            int graphID = GetLastGraphID() + 1;
            GraphDataViewModel newGraph = new GraphDataViewModel(graphID);
            newGraph.GraphTitle = Strings.Label_Overview + ": " + Strings.Label_StrengthTests;
            newGraph.XAxisTitle = X_AXIS_TITLE;
            newGraph.YAxisTitle = GetQuantityDisplayName(quantity);
            newGraph.SeriesDataCollection = new ObservableCollection<SeriesData>();
            _strengthOverviewCollection.Add(newGraph);

            //De-selected tests should not have a line in graph!
            List<int> sortedSeqNr = new List<int>();
            if (selectedTestResults != null)
            {
                foreach (var id in selectedTestResults)
                {
                    // Turns result IDs into occasion numbers. For example, results 17 and 12
                    // mapped to SeqNr 3 and 1 give the sorted list 1, 3. An ID that is missing
                    // from the map throws.
                    sortedSeqNr.Add(_TestResultID_SeqNr[id]);
                }
            }
            sortedSeqNr.Sort();

            //Create each series for every line in overview graph
            foreach (var testItemID in uniqueTests)
            {
                //Add to collection of series
                var graphSeries = CreateNewBlankSeries(graphID, graphSeriesType, typeSeries, numSeries, testItemID, quantity);
                if (graphSeries == null) continue;
                newGraph.SeriesDataCollection.Add(graphSeries);

                //Graph points
                var details = strengthDetails.GetVisibleGraphPoints(testItemID, selectedTestResults);

                //Add each visible test result to line for a line test item, in order of SeqNr
                foreach (var seqNr in sortedSeqNr)
                {
                    // Example: with occasions 1, 2 and 3 and a test done on 1 and 3, this line
                    // gets real values at 1 and 3 and a zero at 2, dated from _SeqNr_DoneDate.
                    var point = details.Where(p => p.SeqNr == seqNr).FirstOrDefault();
                    if (point != null)
                    {
                        graphSeries.SeriesPoints.Add(new SeriesPointDate 
                        { 
                            XValue = point.DateDone,
                            YValue = point.GetValueAsDouble(quantity),
                            SeqNr = point.SeqNr
                        });
                    }
                    else
                    {   //If a test result was not done on same occasion (SeqNr) as last
                        //   -> then add a blank entry to make nice graph in overview
                        graphSeries.SeriesPoints.Add(new SeriesPointDate
                        {
                            XValue = _SeqNr_DoneDate[seqNr],
                            YValue = 0,
                            SeqNr = seqNr
                        });
                    }
                }
            }
            // Reached only when a rebuild produced a graph. Bindings then read HasMultipleSeries
            // from the first overview graph.
            OnPropertyChanged("OverviewHasMultipleSeries");
        }

        /// <summary>
        /// Switching to the current type does nothing. Otherwise the field is set first, because
        /// ConvertGraphsToNewType reads it, and then every single-series graph is switched. The
        /// overview keeps its line series.
        /// </summary>
        public void SetGraphType(GraphSeriesType graphSeriesType)
        {
            if (_graphSeriesType == graphSeriesType) return;
            _graphSeriesType = graphSeriesType;
            ConvertGraphsToNewType(_strengthGraphCollection);
            ConvertGraphsToNewType(_cardioGraphCollection); 
            ConvertGraphsToNewType(_millGraphCollection);
            ConvertGraphsToNewType(_motionGraphCollection);
            ConvertGraphsToNewType(_manualGraphCollection);
        }

        /// <summary>
        /// The graph ID is taken before CreateNewSeries runs, and CreateNewSeries records it in
        /// _graphCollectionInfo straight away. That record is what makes the next GetLastGraphID
        /// call return a higher ID. A graph is always returned, even when no name was found for its
        /// title.
        /// </summary>
        private GraphDataViewModel CreateSingleSeriesGraph(IGraphPoints graphPoints, GraphTestItem item, FilterQuantity quantity, List<int> selectedTestResults)
        {
            string graphTitle = GetTestDisplayName(item.SeriesType, item.TestItemID);
            GraphNumSeries numSeries = GraphNumSeries.SINGLE;
            int newGraphID = GetLastGraphID() + 1;
            GraphDataViewModel graph = new GraphDataViewModel(newGraphID);
            graph.GraphTitle = graphTitle;
            graph.XAxisTitle = X_AXIS_TITLE;
            graph.YAxisTitle = GetQuantityDisplayName(quantity.QuantityID);
            graph.SortID1 = item.TestItemID;
            graph.SortID2 = quantity.SeqNr;
            graph.SeriesDataCollection = new ObservableCollection<SeriesData>();

            SeriesData graphSeries = CreateNewSeries(newGraphID, _graphSeriesType, item, numSeries, graphPoints, quantity.QuantityID, selectedTestResults);
            if (graphSeries != null) graph.SeriesDataCollection.Add(graphSeries);
            return graph;
        }

        /// <summary>
        /// Registers the series in _graphCollectionInfo before filling it, so the graph can later
        /// be found by test, quantity and kind. Points follow the order the source returns them in.
        /// A null list leaves the series empty, but it is still returned.
        /// </summary>
        private SeriesData CreateNewSeries(int graphID, GraphSeriesType graphSeriesType, GraphTestItem item,
                                           GraphNumSeries numSeries, IGraphPoints graphPoints, QuantityID quantity, List<int> selectedTestResults)
        {
            GraphInfo newInfo = new GraphInfo { GraphID = graphID, TypeSeries = item.SeriesType, QuantityID = quantity, NumSeries = numSeries, TestID = item.TestItemID };
            _graphCollectionInfo.Add(newInfo);
            SeriesData graphSeries = new SeriesData();
            //Title user sees for selected type of graph
            string displ = GetTestDisplayName(item.SeriesType, item.TestItemID);
            graphSeries.SeriesTitle = displ;
            graphSeries.SeriesType = graphSeriesType;
            // Set to true for every series type alike, not derived from graphSeriesType.
            graphSeries.TreatZeroAsNull = true;
            graphSeries.SeriesPoints = new ObservableCollection<ISeriesPoint>();

            List<IGraphPoint> points = graphPoints.GetVisibleGraphPoints(item.TestItemID, selectedTestResults);
            if (points != null)
            {
                foreach (var point in points)
                {
                    if (point == null) continue; //crash report 14.6.6048
                    graphSeries.SeriesPoints.Add(new SeriesPointDate 
                    { 
                        XValue = point.DateDone, 
                        YValue = point.GetValueAsDouble(quantity),
                        SeqNr = point.SeqNr
                    });
                }
            }
            return graphSeries;
        }       

        private bool TreatZeroAsNull(GraphSeriesType graphSeriesType)
        {
            switch (graphSeriesType)
            {
                case GraphSeriesType.COLUMN:
                    return false;
                case GraphSeriesType.LINE:
                    return true;
                default:
                    return false;
            }    
        }

        /// <summary>
        /// Does the same registration and setup as CreateNewSeries, but takes the test and kind
        /// directly and leaves the point list empty for the caller to fill. Never returns null.
        /// </summary>
        private SeriesData CreateNewBlankSeries(int graphID, GraphSeriesType graphSeriesType, SeriesType typeSeries, GraphNumSeries numSeries, int testItemID, QuantityID quantity)
        {
            GraphInfo newInfo = new GraphInfo { GraphID = graphID, TypeSeries = typeSeries, QuantityID = quantity, NumSeries = numSeries, TestID = testItemID };
            _graphCollectionInfo.Add(newInfo);
            SeriesData graphSeries = new SeriesData();
            //Title user sees for selected type of graph
            string displ = GetTestDisplayName(typeSeries, testItemID);
            graphSeries.SeriesTitle = displ;
            graphSeries.SeriesType = graphSeriesType;
            graphSeries.TreatZeroAsNull = true;
            graphSeries.SeriesPoints = new ObservableCollection<ISeriesPoint>();
            return graphSeries;
        }
       
        #region Update Points

        /// <summary>
        /// For each graph, the test ID and quantity come from the first GraphInfo with that graph's
        /// ID, which for a single-series graph is its only one. The series is then refilled from
        /// the source's visible points for that test.
        /// </summary>
        private void UpdateSingleSeriesPoints(ObservableCollection<GraphDataViewModel> graphCollection, IGraphPoints graphPoints, List<int> selectedTestResults)
        {
            if (graphCollection == null || graphCollection.Count == 0) //crash report 14.6
                return;

            foreach (var graph in graphCollection)
            {
                //Only one series may exist, thats the rule for this graph type
                SeriesData seriesUpdate = FindFirstSeries(graph);
                GraphInfo info = GetFirstGraphInfoForGraphID(graph.GraphID);
                List<IGraphPoint> points = graphPoints.GetVisibleGraphPoints(info.TestID, selectedTestResults);
                ClearAndRegenerateSeriesPoints(seriesUpdate, info, points);
            }
        }

        /// <summary>
        /// Clears and refills the series in place, so the same SeriesData and point collection stay
        /// bound to the view. When the source returns null, the old points are kept rather than
        /// cleared.
        /// </summary>
        private static void ClearAndRegenerateSeriesPoints(SeriesData seriesUpdate, GraphInfo info, List<IGraphPoint> points)
        {
            if (seriesUpdate != null && points != null)
            {
                seriesUpdate.SeriesPoints.Clear();
                foreach (var point in points)
                {
                    if (point == null) continue; //crash report 14.6.6048
                    seriesUpdate.SeriesPoints.Add(new SeriesPointDate
                    {
                        XValue = point.DateDone,
                        YValue = point.GetValueAsDouble(info.QuantityID),
                        SeqNr = point.SeqNr
                    });
                }
            }
        }

        #endregion Update Points

        #region Delete Graph

        /// <summary>
        /// Removes the graph's GraphInfo entries before the graph itself, so the registry keeps no
        /// entry for a removed graph. Freed IDs can then be handed out again by GetLastGraphID. A
        /// null graph is ignored.
        /// </summary>
        private void DeleteSingleSeriesGraphFromCollection(ObservableCollection<GraphDataViewModel> graphs, GraphDataViewModel graphDelete)
        {
            if (graphDelete != null)
            {
                var infoDelete = GetAllGraphInfoForGraphID(graphDelete.GraphID);
                if (infoDelete != null)
                {
                    foreach (var info in infoDelete)
                    {
                        _graphCollectionInfo.Remove(info);
                    }
                }
                graphs.Remove(graphDelete);
            }
        }

        #endregion Delete Graph

        #region Delete Point

        /// <summary>
        /// Only the first series of each graph is searched, and only the first point with the SeqNr
        /// is removed. A second point with the same SeqNr would stay.
        /// </summary>
        private void DeleteSingleSeriesPoint(ObservableCollection<GraphDataViewModel> graphCollection, int seqNr)
        {
            if (graphCollection == null || graphCollection.Count == 0) //crash report 14.6 
                return;

            foreach (var graph in graphCollection)
            {
                SeriesPointDate pointDelete = null;
                SeriesData seriesDelete = FindFirstSeries(graph);
                if (seriesDelete != null)
                {
                    pointDelete = FindPointWithSeqNr(seriesDelete.SeriesPoints, seqNr);
                }
                if (pointDelete != null)
                {
                    seriesDelete.SeriesPoints.Remove(pointDelete);
                }
            }
        }

        #endregion Delete Point

        private void ConvertGraphsToNewType(ObservableCollection<GraphDataViewModel> convertCollection)
        {
            if (convertCollection == null) return;
            //Change of display only!
            var fromCollection = new ObservableCollection<GraphDataViewModel>();
            //Copy the original into new
            foreach (var graphFrom in convertCollection)
            {
                fromCollection.Add(graphFrom);
            }
            //From old copy into new collection
            foreach (var copyGraph in fromCollection)
            {
                //Remove the view of any single object - only way to change type of graph
                convertCollection.Remove(copyGraph);
                if (copyGraph != null && copyGraph.SeriesDataCollection != null)
                {
                    foreach (SeriesData graphSeries in copyGraph.SeriesDataCollection)
                    {
                        graphSeries.SeriesType = _graphSeriesType;
                    }
                }
                //Add it again, this time with new graph type
                convertCollection.Add(copyGraph);
            }
        }      

        /// <summary>
        /// Extra items are named from _ExtraID_TestName, all other kinds from _ExerciseID_TestName.
        /// </summary>
        private string GetTestDisplayName(SeriesType typeSeries, int testItemID)
        {
            try
            {
                string display = "";
                if (typeSeries == SeriesType.NONE)
                {
                    // TryGetValue sets the out value to null on a miss, so it is reset to empty
                    // for use as a title.
                    if (!_ExtraID_TestName.TryGetValue(testItemID, out display))
                        display = "";
                }
                else
                {
                    if (!_ExerciseID_TestName.TryGetValue(testItemID, out display))
                        display = "";
                }
                return display;
            }
            catch (Exception exc)
            {
                // Any exception, such as from a null dictionary, is logged and an empty name is
                // returned, so graph building carries on.
                ErrorLogFile.LogException(exc);
                return "";
            }
        }

        /// <summary>
        /// An unknown quantity is logged and shown by its enum name, for example Weight, so the
        /// axis still gets a title.
        /// </summary>
        private string GetQuantityDisplayName(QuantityID quanID)
        {
            try
            {
                string display;
                if (_QuantityID_DisplayName.TryGetValue(quanID, out display))
                    return display;
                ErrorLogFile.Log("_QuantityID_DisplayName[" + quanID.ToString() + "] not found. GetQuantityDisplayName() called from: " + this);
                return quanID.ToString();
            }
            catch (Exception exc)
            {
                ErrorLogFile.LogException(exc);
                return "";
            }
        }

        /// <summary>
        /// Highest graph ID in use; a new graph gets the next one.
        /// </summary>
        private int GetLastGraphID()
        {
            if (_graphCollectionInfo == null || _graphCollectionInfo.Count == 0)
                return 0;

            // Deleted graphs lose their entries, so IDs can be reused. With graphs 1, 2 and 3,
            // deleting 3 makes the next new graph 3 again, while deleting only 2 still gives 4.
            var graphIDs = _graphCollectionInfo.Select(g => g.GraphID).ToList();
            if (graphIDs == null || graphIDs.Count == 0) return 0;
            return graphIDs.Max();
        }

        /// <summary>
        /// Selects the overview's entries: strength series registered as All. Returns null rather
        /// than an empty list when the registry is empty.
        /// </summary>
        private List<GraphInfo> FindStrengthOverviewGraphInfo()
        {
            if (_graphCollectionInfo == null || _graphCollectionInfo.Count == 0) return null;
            var list = _graphCollectionInfo.Where(g => g.NumSeries == GraphNumSeries.MULTIPLE && g.TypeSeries == SeriesType.SERIES_STRENGTH).ToList();
            return list;
        }

        /// <summary>
        /// Returns null when no entry has this ID.
        /// </summary>
        private GraphInfo GetFirstGraphInfoForGraphID(int graphID)
        {
            return _graphCollectionInfo.Where(g => g.GraphID == graphID).FirstOrDefault();
        }

        private List<GraphInfo> GetAllGraphInfoForGraphID(int graphID)
        {
            return _graphCollectionInfo.Where(g => g.GraphID == graphID).ToList();
        }

        /// <summary>
        /// Matches registry entries by series count, kind and test ID (callers pass a test item ID
        /// of any kind as exerciseID). Keeps only those graphs of this collection whose ID is among
        /// the matches.
        /// </summary>
        private List<GraphDataViewModel> FindGraphsByInfo(ObservableCollection<GraphDataViewModel> collection,
                                                            SeriesType type, GraphNumSeries numSeries, int exerciseID)
        {
            if (collection == null || collection.Count <= 0) return null;
            var graphIDs = _graphCollectionInfo.Where(g => g.NumSeries == numSeries &&
                                             g.TypeSeries == type && g.TestID == exerciseID).
                                                Select(g => g.GraphID).ToList();
            var graphs = collection.Where(g => graphIDs.Contains(g.GraphID)).ToList();
            return graphs;
        }

        private GraphDataViewModel FindFirstGraphByInfo(ObservableCollection<GraphDataViewModel> collection,
                                                        SeriesType type, GraphNumSeries numSeries, int exerciseID, QuantityID quantityID)
        {
            if (collection == null || collection.Count <= 0) return null;
            var graphID = _graphCollectionInfo.Where(g => g.NumSeries == numSeries &&
                                             g.TypeSeries == type && g.TestID == exerciseID && g.QuantityID == quantityID).
                                                Select(g => g.GraphID).FirstOrDefault();
            var graph = collection.Where(g => g.GraphID == graphID).FirstOrDefault();
            return graph;
        }        

        /// <summary>
        /// Every point created in this class is a SeriesPointDate, and the cast in the foreach
        /// relies on that; any other ISeriesPoint type would throw InvalidCastException.
        /// </summary>
        private SeriesPointDate FindPointWithSeqNr(ObservableCollection<ISeriesPoint> points, int seqNr)
        {
            if (points == null || points.Count <= 0) return null;
            foreach (SeriesPointDate p in points)
            {
                if (p.SeqNr == seqNr) return p;
            }
            return null;
        }

        /// <summary>
        /// Returns null for a missing graph, a null series collection, or a graph without any
        /// series.
        /// </summary>
        private SeriesData FindFirstSeries(GraphDataViewModel graph)
        {
            if (graph == null || graph.SeriesDataCollection == null) return null; 
            if (graph.SeriesDataCollection.Count >= 1)
            {
                return graph.SeriesDataCollection.FirstOrDefault<SeriesData>();
            }
            else
            {
                return null; //if a graph is found to match, there always is at least one!  
            }
        }

        /// <summary>
        /// Removes the overview's registry entries as well as its graph, so its ID no longer counts
        /// in GetLastGraphID when the next overview is built.
        /// </summary>
        private void DeleteStrengthOverviewGraph()
        {
            var infoList = FindStrengthOverviewGraphInfo();
            if (infoList != null)
            {
                foreach(var info in infoList)
                {
                    _graphCollectionInfo.Remove(info);
                }
            }
            if (_strengthOverviewCollection != null)
                _strengthOverviewCollection.Clear();
        }

        public ObservableCollection<GraphDataViewModel> StrengthOverviewCollection
        {
            get { return _strengthOverviewCollection; }
        }

        /// <summary>
        /// Reflects only the first overview graph, and is false when there is none.
        /// </summary>
        public bool OverviewHasMultipleSeries
        {
            get
            {
                if (_strengthOverviewCollection == null || _strengthOverviewCollection.Count <= 0) return false;
                return _strengthOverviewCollection.FirstOrDefault().HasMultipleSeries;
            }
        }

        public ObservableCollection<GraphDataViewModel> StrengthGraphCollection
        {
            get { return _strengthGraphCollection; }
        }

        public ObservableCollection<GraphDataViewModel> CardioGraphCollection
        {
            get { return _cardioGraphCollection; }
        }

        public ObservableCollection<GraphDataViewModel> MillGraphCollection
        {
            get { return _millGraphCollection; }
        }

        public ObservableCollection<GraphDataViewModel> MotionGraphCollection
        {
            get { return _motionGraphCollection; }
        }

        public ObservableCollection<GraphDataViewModel> ManualGraphCollection
        {
            get { return _manualGraphCollection; }
        }

        public GraphSeriesType GraphSeriesType
        {
            get { return _graphSeriesType; }
        }

        /// <summary>
        /// True when any of the five single-series collections holds a graph. The strength overview
        /// does not count.
        /// </summary>
        public bool ContainsGraph
        {
            get
            {
                if ((_strengthGraphCollection != null && _strengthGraphCollection.Count >= 1) ||
                    (_cardioGraphCollection != null   && _cardioGraphCollection.Count >= 1) ||
                    (_millGraphCollection != null     && _millGraphCollection.Count >= 1)   ||
                    (_motionGraphCollection != null   && _motionGraphCollection.Count >= 1) ||
                    (_manualGraphCollection != null   && _manualGraphCollection.Count >= 1))
                {
                    return true;
                }
                return false;
            }
        }        
    }
}
