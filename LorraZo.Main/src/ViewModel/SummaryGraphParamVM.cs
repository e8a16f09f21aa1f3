/*
 * Wraps one selectable parameter of a summary graph, identified by graph ID and display name.
 * Every real change of its selection is reported to the owning SummaryTrainingsVM before the
 * IsSelected change notification is raised.
 */
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    public class SummaryGraphParamVM : ViewModelBase
    {
        SummaryTrainingsVM _parent;
        bool _isSelected;

        public SummaryGraphParamVM(SummaryTrainingsVM parent, int graphID, string paramName, bool isSelected)
        {
            _parent = parent;
            GraphID = graphID;
            ParamName = paramName;
            _isSelected = isSelected;
        }

        #region Public properties

        public int GraphID { get; private set; }

        public string ParamName { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The equality guard means that setting the same value neither calls the parent
                // nor raises a notification. The constructor writes the field directly, so the
                // initial selection is never reported to the parent.
                if (value == _isSelected)
                    return;

                _isSelected = value;
                _parent.OnGraphParamSelectionChanged(this);

                OnPropertyChanged("IsSelected");
            }
        }

        #endregion // Public properties	
    }
}
