/*
 * Backs one selectable sheet button: it holds the sheet type, label and command, plus a status
 * text and a current-sheet flag whose setters raise change notifications only when the value
 * actually changes.
 */
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;

namespace LorraZo.Main.ViewModel
{
    public class SelectableButtonViewModel : ViewModelBase
    {
        string _statusSheet;
        bool _isCurrentSheet;

        public SelectableButtonViewModel(PatientSheetType sheetType, string displayName, ICommand command, string statusSheet)
        {
            // A command is required; a null one throws at construction.
            if (command == null) throw new System.ArgumentNullException("command");

            this.DisplayName = displayName;
            this.Command = command;

            this.SheetType = sheetType;

            this._statusSheet = statusSheet;

            // The field already defaults to false, so this assignment hits the early return and
            // raises no notification.
            this.IsCurrentSheet = false;
        }

        public PatientSheetType SheetType { get; private set; }

        public ICommand Command { get; private set; }

        public string StatusSheet
        {
            get
            {
                return this._statusSheet;
            }

            set
            {
                if (value == this._statusSheet)
                    return;

                this._statusSheet = value;
                this.OnPropertyChanged("StatusSheet");
            }
        }

        public bool IsCurrentSheet
        {
            get
            {
                return this._isCurrentSheet;
            }

            set
            {
                if (value == this._isCurrentSheet)
                    return;

                this._isCurrentSheet = value;
                this.OnPropertyChanged("IsCurrentSheet");
            }
        }

    }
}
