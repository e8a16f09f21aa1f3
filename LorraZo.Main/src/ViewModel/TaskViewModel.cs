/*
 * Holds the state of one exercise step: its number, its description, whether it is done, and a
 * yes, no or maybe success result. Done and Success raise change notifications only when the value
 * really changes, and Reset sets them back to not done and Maybe.
 */
using LorraZo;
using LorraZo.Model;
using LorraZo.Main;
using LorraZo.Common;

namespace LorraZo.Main.ViewModel
{
    public class TaskViewModel : ViewModelBase
    {



        public int Step{get; set;}
        public string Desc { get; set; }

        bool _done = false;
        public bool Done
        {
            get { return _done; }
            set
            {
                if (value == _done)
                {
                    return;
                }
                _done = value;

                OnPropertyChanged("Done");
            }
        }

        YesNoMaybe _success;
        public YesNoMaybe Success
        {
            get { return _success; }
            set
            {
                if (value == _success)
                {
                    return;
                }
                _success = value;

                OnPropertyChanged("Success");
            }
        }

        public void Reset()
        {
            Done = false;
            Success = YesNoMaybe.MAYBE;
        }




    }
}
