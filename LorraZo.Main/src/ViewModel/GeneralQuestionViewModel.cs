/*
 * Backs a two-button question dialog. The message text is looked up from the question's type, and
 * the button captions are copied from the question at construction, so later changes to the
 * question do not show. Each button writes its choice into the DialogQuestion object passed in and
 * then broadcasts CLOSE_DIALOG_QUESTION. Code holding that object can therefore read the answer
 * from its Result.
 */
using System.Windows.Input;

using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// GeneralQuestionViewModel class.
    /// </summary>
    public class GeneralQuestionViewModel : ViewModelBase
    {
        #region Fields

        private DialogQuestion _question;
        private string _message;
        private string _button1Text;
        private string _button2Text;
        private RelayCommand _button1Command;
        private RelayCommand _button2Command;

        #endregion // Fields 

        #region Constructor

        public GeneralQuestionViewModel(DialogQuestion question)
        {
            // question must not be null, because its QuestionType and captions are read
            // immediately.
            _question = question;
            _message = StringLibrary.GetDialogQuestionString(question.QuestionType);
            _button1Text = question.Button1Text;
            _button2Text = question.Button2Text;
        }
        #endregion // Constructor

        #region Commands

        /// <summary>
        /// ButtonCommand
        /// </summary>
        public ICommand Button1Command
        {
            get
            {
                // Built on first read and reused for every binding.
                if (_button1Command == null)
                    _button1Command = new RelayCommand((param) => this.Button1Action());
                return _button1Command;
            }
        }

        public ICommand Button2Command
        {
            get
            {
                if (_button2Command == null)
                    _button2Command = new RelayCommand((param) => this.Button2Action());
                return _button2Command;
            }
        }

        #endregion // Commands


        #region Properties
        public string Message
        {
            get { return _message; }
        }
        public string Button1Text
        {
            get { return _button1Text; }
        }
        public string Button2Text
        {
            get { return _button2Text; }
        }
        #endregion // Properties

        #region Methods

        /////////////////////////////////////////////////////////////////////////////
        private void Button1Action()
        {
            // The result is stored before the close message is sent, so it is already in place
            // when closing begins.
            _question.Result = DialogQuestionResult.BUTTON1;
            Messenger.NotifyColleagues("CLOSE_DIALOG_QUESTION");
        }

        private void Button2Action()
        {
            // Mirrors Button1Action: the result is recorded first, then the same close message is
            // broadcast.
            _question.Result = DialogQuestionResult.BUTTON2;
            Messenger.NotifyColleagues("CLOSE_DIALOG_QUESTION");
        }
        #endregion // Methods
    }
}
