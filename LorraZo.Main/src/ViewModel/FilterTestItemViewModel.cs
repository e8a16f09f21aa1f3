/*
 * Represents one selectable test item in the results filter and builds the list of measured
 * quantities that can be shown for it. The constructor stores the item's identity and a map from
 * quantity to label. It then reads the excluded quantity IDs from user settings and fills the
 * quantity list according to series type and test item ID. Each FilterQuantity gets this item as
 * its owner, a label, a running order number and an initial selection flag. Selection changes of
 * the item and of its quantities are passed on to the parent filter view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static LorraZo.Model.Enums;
using LorraZo.DataAccess.Repositories;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    public class FilterTestItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Receives both item and quantity selection notifications. It is never null-checked, so a
        /// null parent throws on the first selection change.
        /// </summary>
        private ResultTestFilterViewModel _parent;

        private TestGroup _testGroup;
        private int _groupOrder;
        private SeriesType _seriesType;
        private int _testItemID;
        private string _name;

        /// <summary>
        /// The map passed in by the caller, stored by reference. Labels are looked up in it through
        /// GetQuantityDisplayName, except for one motion case that indexes it directly.
        /// </summary>
        private Dictionary<QuantityID, string> _quantityID_DisplayName;
        /// <summary>
        /// Only ConditionalAddItem reads this list, so quantities added with a direct Add call stay
        /// in the list even when they are excluded.
        /// </summary>
        private List<QuantityID> _excludedQuanIDs;

        #region variables

        /// <summary>
        /// Filled once during construction and not rebuilt afterwards; the order of entries matches
        /// their order numbers.
        /// </summary>
        private List<FilterQuantity> _filterQuantities;
        private bool _isSelected;

        #endregion variables

        #region constructor

        public FilterTestItemViewModel(ResultTestFilterViewModel parent, TestGroup testGroup, int groupOrder, SeriesType seriesType, int id, string name,
            Dictionary<QuantityID, string> quantityID_DisplayName)
        {
            _parent = parent;
            _testGroup = testGroup;
            _groupOrder = groupOrder;
            _seriesType = seriesType;
            _testItemID = id;
            _name = name;
            _quantityID_DisplayName = quantityID_DisplayName;
            // The unit of work is disposed as soon as the excluded IDs are read; the using block
            // disposes it even if the read throws.
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                _excludedQuanIDs = unitOfWork.UserSettings.GetExcludedMotionTestQuanIDs();
            }
            // Must run after the excluded IDs are loaded, because ConditionalAddItem calls
            // Contains on that list and a null list would throw.
            InitFilterQuantities();
        }
        #endregion constructor

        /// <summary>
        /// Passes a quantity's selection change on to the parent, together with this item, so the
        /// parent knows which test item the quantity belongs to.
        /// </summary>
        public void FilterQuantitySelectionChanged(FilterQuantity quantity)
        {
            _parent.FilterQuantitySelectionChanged(this, quantity);
        }

        #region private functions

        /// <summary>
        /// Always starts with a new empty list. Series types that have no case here leave it empty,
        /// so FilterQuantities is empty and MultipleQuantities stays false.
        /// </summary>
        private void InitFilterQuantities()
        {
            _filterQuantities = new List<FilterQuantity>();

            switch (_seriesType)
            {
                case SeriesType.SERIES_STRENGTH:
                    InitStrengthQuantity();
                    break;
                case SeriesType.SERIES_CARDIO:
                    InitCardioQuantity();
                    break;
                case SeriesType.SERIES_MILL:
                    InitMillQuantity();
                    break;
                case SeriesType.SERIES_MOTION:
                    InitMotionQuantity();
                    break;
                case SeriesType.NONE:
                    InitManualQuantity();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A strength item always has exactly one quantity, ONE_RM_PERC, with order number 0 and
        /// selected.
        /// </summary>
        private void InitStrengthQuantity()
        {
            int i = 0;
            _filterQuantities.Add(new FilterQuantity(this, QuantityID.ONE_RM_PERC, GetQuantityDisplayName(QuantityID.ONE_RM_PERC), i++, true));
        }

        /// <summary>
        /// Chooses the quantities by cardio test item ID. An ID that no case matches leaves the
        /// list empty.
        /// </summary>
        private void InitCardioQuantity()
        {
            int i;
            switch (_testItemID)
            {
                case 256: // bycicle
                    // Each case resets the counter, so order numbers start at 0 and have no gaps.
                    // For example, this case gives POWER_W 0, V_RPM 1, HR_BPM 2, SAO2 3 and VE
                    // 4, and only POWER_W starts selected.
                    i = 0;
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.POWER_W, GetQuantityDisplayName(QuantityID.POWER_W), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.V_RPM, GetQuantityDisplayName(QuantityID.V_RPM), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.HR_BPM, GetQuantityDisplayName(QuantityID.HR_BPM), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.SAO2, GetQuantityDisplayName(QuantityID.SAO2), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.VE, GetQuantityDisplayName(QuantityID.VE), i++, false));
                    break;
                case 257: //treadmill                    
                    i = 0;
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.V_KMH, GetQuantityDisplayName(QuantityID.V_KMH), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.HR_BPM, GetQuantityDisplayName(QuantityID.HR_BPM), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.VE, GetQuantityDisplayName(QuantityID.VE), i++, false));
                    break;
                case 258: // air bike
                    i = 0;
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.V_KMH, GetQuantityDisplayName(QuantityID.V_KMH), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.VE, GetQuantityDisplayName(QuantityID.VE), i++, false));
                    break;
                // The quantity added after PEF comes from user settings. Tracing the counter gives
                // POWER_W 0, FEV1_FVC 1, HR_BPM 2, PEF 3, the settings quantity 4, BODY_HEIGHT 5
                // and TEMPERATURE 6.
                case 307:
                    i = 0;
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.POWER_W, GetQuantityDisplayName(QuantityID.POWER_W), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.FEV1_FVC, GetQuantityDisplayName(QuantityID.FEV1_FVC), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.HR_BPM, GetQuantityDisplayName(QuantityID.HR_BPM), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.PEF, GetQuantityDisplayName(QuantityID.PEF), i++, false));
                
                    // A new unit of work is needed here because the one opened in the constructor
                    // has already been disposed.
                    using (UnitOfWork unitOfWork = new UnitOfWork())
                    {
                        var pefUnit = unitOfWork.UserSettings.GetUnitWork();
                        _filterQuantities.Add(new FilterQuantity(this, pefUnit, GetQuantityDisplayName(pefUnit), i++, false));
                    }

                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_HEIGHT, GetQuantityDisplayName(QuantityID.BODY_HEIGHT), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.TEMPERATURE, GetQuantityDisplayName(QuantityID.TEMPERATURE), i++, false));
                   
                    break;
            }
        }

        /// <summary>
        /// Both mill items start with all of their quantities selected. Any other mill ID leaves
        /// the list empty.
        /// </summary>
        private void InitMillQuantity()
        {
            int i;
            switch (_testItemID)
            {
                case 70:
                    i = 0;
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.TORQUE_NM, GetQuantityDisplayName(QuantityID.TORQUE_NM), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.V_RPM, GetQuantityDisplayName(QuantityID.V_RPM), i++, true));
                    break;
                case 71:
                    i = 0;
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.HEIGHT, GetQuantityDisplayName(QuantityID.HEIGHT), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.TIME_S, GetQuantityDisplayName(QuantityID.TIME_S), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.V_KMH, GetQuantityDisplayName(QuantityID.V_KMH), i++, true));
                    break;
            }
        }

        private void InitMotionQuantity()
        {
            QuantityID pefUnit;
            // Reads the unit once before the switch, so every motion case uses the same quantity
            // ID. The read also happens for IDs that no case matches.
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                pefUnit = unitOfWork.UserSettings.GetUnitWork();
            }

            switch (_testItemID)
            {
                case 85:
                    // A variable declared in one switch section is in scope for the whole switch
                    // block, so the later cases assign i instead of declaring it. Each case must
                    // set it to 0 before its first use.
                    int i = 0;
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.TORQUE_NM, GetQuantityDisplayName(QuantityID.TORQUE_NM), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.V_RPM, GetQuantityDisplayName(QuantityID.V_RPM), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.POWER_W, GetQuantityDisplayName(QuantityID.POWER_W), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_HEIGHT, GetQuantityDisplayName(QuantityID.BODY_HEIGHT), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_WEIGHT, GetQuantityDisplayName(QuantityID.BODY_WEIGHT), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, pefUnit, GetQuantityDisplayName(pefUnit), i++, false));
                    // The caller advances the counter even when ConditionalAddItem skips an
                    // excluded quantity, so order numbers can have gaps. Here the fixed entries
                    // take 0 to 5; if FVC_BTPS is excluded, number 6 is used up and PEF_PREDICTED
                    // gets 7.
                    ConditionalAddItem(_filterQuantities, QuantityID.FVC_BTPS, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.PEF_PREDICTED, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.FEV1_BTPS, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.BMI, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.VE, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.SAO2, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.ANGLE_PERC, i++, false);                    
                    break;
                case 86:
                    i = 0;
                    // Four quantities start selected here: BODY_HEIGHT, BODY_WEIGHT, HEIGHT and
                    // V_KMH.
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_HEIGHT, GetQuantityDisplayName(QuantityID.BODY_HEIGHT), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_WEIGHT, GetQuantityDisplayName(QuantityID.BODY_WEIGHT), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.HEIGHT, GetQuantityDisplayName(QuantityID.HEIGHT), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.V_KMH, GetQuantityDisplayName(QuantityID.V_KMH), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.POWER_W, GetQuantityDisplayName(QuantityID.POWER_W), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.FEV1_BTPS, GetQuantityDisplayName(QuantityID.FEV1_BTPS), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.SAO2_DROP, GetQuantityDisplayName(QuantityID.SAO2_DROP), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, pefUnit, GetQuantityDisplayName(pefUnit), i++, false));
                    ConditionalAddItem(_filterQuantities, QuantityID.BMI, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.VE, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.SAO2, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.DIST_M, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.FVC_BTPS, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.ANGLE_PERC, i++, false);
                    break;
                case 87:
                    i = 0;
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_HEIGHT, GetQuantityDisplayName(QuantityID.BODY_HEIGHT), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_WEIGHT, GetQuantityDisplayName(QuantityID.BODY_WEIGHT), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.FEV1_BTPS, GetQuantityDisplayName(QuantityID.FEV1_BTPS), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.V_KMH, GetQuantityDisplayName(QuantityID.V_KMH), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, pefUnit, GetQuantityDisplayName(pefUnit), i++, false));
                    ConditionalAddItem(_filterQuantities, QuantityID.POWER_W, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.BMI, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.VE, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.SAO2, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.ANGLE_PERC, i++, false);
                    break;
                case 88:
                    i = 0;
                    // BODY_HEIGHT starts unselected here, while the next four quantities start
                    // selected. FEV1_BTPS is only added later, through the exclusion check.
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_HEIGHT, GetQuantityDisplayName(QuantityID.BODY_HEIGHT), i++, false));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_WEIGHT, GetQuantityDisplayName(QuantityID.BODY_WEIGHT), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.SAO2_DROP, GetQuantityDisplayName(QuantityID.SAO2_DROP), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.FVC_BTPS, GetQuantityDisplayName(QuantityID.FVC_BTPS), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.V_KMH, GetQuantityDisplayName(QuantityID.V_KMH), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, pefUnit, GetQuantityDisplayName(pefUnit), i++, false));
                    ConditionalAddItem(_filterQuantities, QuantityID.PEF_PREDICTED, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.FEV1_BTPS, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.BMI, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.VE, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.SAO2, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.DIST_M, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.ANGLE_PERC, i++, false);
                    break;
                case 89:
                    i = 0;
                    // Four fixed quantities start selected. Every quantity added through
                    // ConditionalAddItem starts unselected and can be removed by the excluded IDs.
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_WEIGHT, GetQuantityDisplayName(QuantityID.BODY_WEIGHT), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.BODY_HEIGHT, GetQuantityDisplayName(QuantityID.BODY_HEIGHT), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.ISWT_INCREMENTING, GetQuantityDisplayName(QuantityID.ISWT_INCREMENTING), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, QuantityID.STEP_COUNT, GetQuantityDisplayName(QuantityID.STEP_COUNT), i++, true));
                    _filterQuantities.Add(new FilterQuantity(this, pefUnit, GetQuantityDisplayName(pefUnit), i++, false));
                    ConditionalAddItem(_filterQuantities, QuantityID.FVC_BTPS, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.PEF_PREDICTED, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.POWER_W, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.BMI, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.VE, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.SAO2, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.FEV1_BTPS, i++, false);
                    ConditionalAddItem(_filterQuantities, QuantityID.ANGLE_PERC, i++, false);
                    break;
            }
        }

        /// <summary>
        /// A manual (SeriesType NONE) item gets a single NONE quantity, selected. Its label comes from the
        /// map, or from the enum name if the map has no entry.
        /// </summary>
        private void InitManualQuantity()
        {
            int i = 0;
            _filterQuantities.Add(new FilterQuantity(this, QuantityID.NONE, GetQuantityDisplayName(QuantityID.NONE), i++, true));
        }
        #endregion private functions

        #region public properties

        public string GroupName
        {
            // Worked out from the test group on every read; it is not stored.
            get { return StringLibrary.GetTestGroupName(_testGroup); }
        }
        public TestGroup TestGroup
        {
            get { return _testGroup; }
        }
        public int GroupOrder
        { 
            get { return _groupOrder; } 
        }
        public int TestItemID
        {
            get { return _testItemID; }
        }

        public SeriesType SeriesType
        {
            get { return _seriesType; }
        }
        public string Name
        {
            get { return _name; }
        }
        public List<FilterQuantity> FilterQuantities
        {
            // Returns the internal list itself, so changes made by callers affect this item. No
            // change notification is raised, because the list is not replaced after construction.
            get { return _filterQuantities; }
        }

        public bool MultipleQuantities
        {
            get 
            {
                if (_filterQuantities == null)
                    return false; 
                // True only while the item is selected and has more than one quantity. A selected
                // bicycle item with five quantities gives true; a strength item with one gives
                // false.
                return (IsSelected && _filterQuantities.Count > 1); 
            }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The equality check stops repeated sets of the same value from notifying the
                // parent again.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    // The parent is told before PropertyChanged is raised, so it already sees the
                    // new value while bound views have not yet updated.
                    _parent.FilterTestItemSelectionChanged(this);
                    OnPropertyChanged("IsSelected");
                    // MultipleQuantities depends on IsSelected, so it has to be raised here as
                    // well.
                    OnPropertyChanged("MultipleQuantities");
                }
            }
        }
        #endregion public properties

        /// <summary>
        /// Adds the quantity only when the user settings do not exclude it. The nr value is used up
        /// by the caller either way.
        /// </summary>
        private void ConditionalAddItem(List<FilterQuantity> filterQuantities, QuantityID quanID, int nr, bool isSelected  )
        {
            if(!_excludedQuanIDs.Contains(quanID))
                filterQuantities.Add(new FilterQuantity(this, quanID, GetQuantityDisplayName(quanID), nr, isSelected));
        }

        /// <summary>
        /// Looks up a quantity's label in the map. A missing key is logged and the enum name is
        /// used instead, for example BMI. If the map is null, TryGetValue throws, the exception is
        /// logged and an empty string is returned.
        /// </summary>
        private string GetQuantityDisplayName(QuantityID quanID)
        {
            try
            {
                string quantityName;
                if (_quantityID_DisplayName.TryGetValue(quanID, out quantityName))
                    return quantityName;
                else
                {
                    Controller.Logger.ErrorLogFile.Log("_quantityID_DisplayName[" + quanID + "] not found. GetQuantityDisplayName() called from: " + this);
                    return quanID.ToString();
                }
            }
            catch (Exception e)
            {
                Controller.Logger.ErrorLogFile.LogException(e);
                return "";
            }
        }

    }
}
