/*
 * Exposes one patient's ID and name to a WPF view. Reads and writes go straight through to the
 * wrapped PatientName model, and edits raise change notifications.
 */
#region << Using >>


using LorraZo.Model;
using LorraZo.DataAccess.Repositories;

#endregion 

namespace LorraZo.Main.ViewModel
{
    public class PatientNameViewModel : ViewModelBase
    {
        PatientName _patientName;
        PatientListViewModel _parent;

        public PatientNameViewModel(PatientListViewModel parent, PatientName patientName)
        {
            _parent = parent;
            _patientName = patientName;
        }

        public int PatientID
        {
            get { return _patientName.PatientID; }
        }

        public string FirstName
        {
            get { return _patientName.FirstName; }
            set
            {
                // Returning early on an unchanged value leaves the model untouched and avoids a
                // redundant FirstName notification; the same check guards Surname.
                if (value == _patientName.FirstName)
                    return;

                _patientName.FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        public string Surname
        {
            get { return _patientName.Surname; }
            set
            {
                if (value == _patientName.Surname)
                    return;

                _patientName.Surname = value;
                OnPropertyChanged("Surname");
            }
        }
    }
}
