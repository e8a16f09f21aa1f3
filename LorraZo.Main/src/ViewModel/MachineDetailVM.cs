/*
 * Wraps one machine record for a selectable list. It exposes the machine's names and an icon
 * loaded once, and turns a selection toggle into a list of exercise IDs. A machine with one
 * exercise is a simple on/off toggle. A machine with more than one exercise routes every toggle
 * through a lazily built exercise dialog, and the picks made there feed SelectedExerIDs until
 * ResetSelection discards that dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
public class MachineDetailVM : ViewModelBase
{
#region Fields
private MachineDetail _machine;
private bool _isSelected;
private ExerciseDialogViewModel _exerciseDialog;
#endregion
public MachineDetailVM(MachineDetail machine, string machineIconDir)
{
    _machine = machine;
    _exerciseDialog = null;
    // The icon is loaded only here, and ContainsValidIcon reports whether this load produced a
    // non-null image.
    IconBitmapImage = Main.ViewModelHelper.IconHelper.GetIconAsBitmapImage(machineIconDir, machine.Icon);
}

public string Name { get { return _machine.Name; } }
public string ShortName { get { return _machine.ShortName; } }
public BitmapImage IconBitmapImage {get;private set;}
public bool ContainsValidIcon { get { return IconBitmapImage != null;}
}
public bool ContainsMultipleSubExercises { get { return _machine.ExerIDs.Count() > 1;} }
public bool IsSelected { 
    get {
        return _isSelected;
    } 
    set {
        // With several exercises the incoming value is ignored; the resulting state is whether the
        // dialog reports any selected exercise after the notification call returns.
        if (this.ContainsMultipleSubExercises) {
            Controller.Msg.Messenger.NotifyColleagues("SHOW_DIALOG_TEST_EXERCISE_LIST", this.ExerciseDialog);
            if (this.ExerciseDialog.CountSelected() > 0) {
                _isSelected = true;
            } else {
                _isSelected = false;
            }
            // Raised unconditionally in this branch, so bound controls re-read the state even when
            // it did not change.
            this.OnPropertyChanged("IsSelected"); 
            return;
        }
        if (value == _isSelected) {
            return;
        }
        _isSelected = value;
        this.OnPropertyChanged("IsSelected");
      }
   }

public List<int> SelectedExerIDs { 
   get {
     if (_isSelected == true) {
        // single exercise
        if (_machine.ExerIDs.Count() == 1) {
            // Example: with ExerIDs {7} and the machine selected, the result is [7].
            return new List<int>() {_machine.ExerIDs.FirstOrDefault()};
        }
        // multiple exercises use dialog result value
        if (_machine.ExerIDs.Count() > 1) {
            List<int> returnList = new List<int>();
                // Only exercises ticked in the dialog are returned, so a selected machine can
                // still yield a subset of its ExerIDs.
                foreach(ExerciseViewModel ex in ExerciseDialog.Exercises) {
                    if (ex.IsSelected == true) {
                        returnList.Add(ex.ExerciseID);
                    }
                }  
                return returnList;
         }
    }
    // if not selected or has no exercises, zero list
    return new List<int>();
   }
}

private ExerciseDialogViewModel ExerciseDialog { 
    get {
        if (_exerciseDialog == null) {
            // Built once and reused, so earlier ticks survive repeated toggles until
            // ResetSelection nulls it.
            _exerciseDialog = new ExerciseDialogViewModel(_machine.ExerIDs.ToList(), _machine.MachineID);
        }
        return _exerciseDialog;
    }
}

public void ResetSelection() {
    _isSelected = false;
    // Dropping the dialog means the next multi-exercise toggle starts from a freshly built dialog.
    _exerciseDialog = null;
    this.OnPropertyChanged("IsSelected");
    }
  }
}
