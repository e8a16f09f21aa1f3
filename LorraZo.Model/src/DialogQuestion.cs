/*
 * Carries one question for a dialog: its type, the texts of its two buttons and an optional
 * argument, all fixed when it is built, plus a Result slot that stays writable so the answer can
 * be stored on the same object.
 */
using System;

namespace LorraZo.Model
{
    public class DialogQuestion
    {
        private DialogEnums.DialogQuestionType _questionType;
        private string _button1Text;
        private string _button2Text;
        private object _optionalArg;
        private DialogQuestionResult result;

        /// <param name="quesType">Type of message to display.</param>
        /// <param name="but1Txt">Text to be displayed on Button 1.</param>
        /// <param name="but2Txt">Text to be displayed on Button 2.</param>
        public DialogQuestion(DialogEnums.DialogQuestionType quesType, string but1Txt, string but2Txt, object optionalArg)
        {
            _questionType = quesType;
            _button1Text = but1Txt;
            _button2Text = but2Txt;
            _optionalArg = optionalArg;
        }

        /// <summary>
        /// Chains to the four-argument constructor, so OptionalArg is null for questions built this
        /// way.
        /// </summary>
        public DialogQuestion(DialogEnums.DialogQuestionType quesType,
            string but1Txt, string but2Txt)
            : this(quesType, but1Txt, but2Txt, null) { }

        public DialogEnums.DialogQuestionType QuestionType
        {
            get { return _questionType; }
        }

        /// <summary>
        /// OptionalArg is typed object, so a reader must cast it back to whatever the creator
        /// passed and must expect null from the three-argument constructor.
        /// </summary>
        public object OptionalArg
        {
            get { return _optionalArg; }
        }

        public string Button1Text
        {
            get { return _button1Text; }
        }


        public string Button2Text
        {
            get { return _button2Text; }
        }

        public DialogQuestionResult Result
        {
            get { return result; }
            set { result = value; }
        }
    }
}
