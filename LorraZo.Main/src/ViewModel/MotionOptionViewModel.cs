/*
 * Wraps one UserSettingMotionOption row for the display-results settings. It resolves a display
 * name once at construction and turns the row's two sbyte flags into bool properties for binding.
 * Each real change is written straight into the row, and the parent ManageDisplayResultsVM is told
 * that a save is pending; this class never saves the row itself.
 */
using System;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Motion option item of the display results settings.
    /// </summary>
    public class MotionOptionViewModel : ViewModelBase
    {
        //####################################################################################################

        #region FIELDS
        /// <summary>
        /// The database motion option.
        /// </summary>
        private UserSettingMotionOption _motionOption;

        /// <summary>
        /// Parent view model.
        /// </summary>
        private ManageDisplayResultsVM _parent;

        /// <summary>
        /// Disposing.
        /// </summary>
        private bool disposed;
        #endregion



        #region CONSTRUCTORS, INITIALISATION, DISPOSING
        /// <summary>
        /// Creates the item and reads the name of the motion option.
        /// </summary>
        /// <param name="parent">Parent view model.</param>
        /// <param name="motionOption">Database motion option.</param>
        public MotionOptionViewModel(ManageDisplayResultsVM parent, UserSettingMotionOption motionOption)
        {
            _parent = parent;
            _motionOption = motionOption;
            using (var uow = new UnitOfWork())
            {
                // The name and unit are looked up once with a short-lived unit of work, so
                // MotionOptionName does not follow later changes to NameEnum. A null motionOption
                // throws here.
                MotionOptionName = uow.Quantities.GetNameAndUnit(_motionOption.NameEnum);
            }
        }
        #endregion

        //####################################################################################################

        #region PROPERTIES

        /// <summary>
        /// The database motion option object.
        /// </summary>
        public UserSettingMotionOption DBMotionOption
        {
            get { return _motionOption; }
        }

        /// <summary>
        /// The name of the motion option whether translation, press, etc.
        /// </summary>
        public string MotionOptionName
        {
            get; private set;
        }


        //########################################################
        public bool IncludeTest
        {
            // Any non-zero value reads as true. For example, an InTest of 2 shows as checked;
            // setting true then writes 1 because 1 differs from 2, which also marks a save as
            // pending.
            get { return _motionOption.InTest != 0 ? true : false; }
            set
            {
                // convert the boolean to sbyte
                sbyte newVal = value ? (sbyte)1 : (sbyte)0;

                // check if it is any different, return if not.
                if (newVal == _motionOption.InTest) return;

                // update the database property and inform the parent
                _motionOption.InTest = newVal;
                // The parent is told before PropertyChanged is raised, and only when the stored
                // value actually changed.
                OnMotionOptionSavePending();

                // inform of change
                OnPropertyChanged(nameof(IncludeTest));
            }
        }

        //########################################################
        public bool IncludeTraining
        {
            // Same mapping and change check as IncludeTest, applied to InTraining.
            get { return _motionOption.InTraining != 0 ? true : false; }
            set
            {
                // convert the boolean to sbyte
                sbyte newVal = value ? (sbyte)1 : (sbyte)0;

                // check if it is any different, return if not.
                if (newVal == _motionOption.InTraining) return;

                // update the database property and inform the parent
                _motionOption.InTraining = newVal;
                OnMotionOptionSavePending();

                // inform of change
                OnPropertyChanged(nameof(IncludeTraining));
            }
        }


        #endregion




        //####################################################################################################

        #region METHODS

        /// <summary>
        /// Informs the parent that saving is required.
        /// </summary>
        private void OnMotionOptionSavePending()
        {
            // Does nothing when there is no parent. Changes are still written into the row, but no
            // one learns that a save is needed.
            _parent?.OnMotionOptionSavePending();
        }

        #endregion




        //####################################################################################################

        #region DISPOSING

        protected override void Dispose(bool disposing)
        {
            // This class holds no disposable resources, and the constructor's unit of work is
            // already disposed. Disposing only sets the flag once and passes on to the base class.
            if (!disposed)
            {
                try
                {                 
                    // clean up unmanaged ressources...
                    disposed = true;
                }
                catch (Exception ex)
                {
                    LorraZo.Controller.Logger.ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // call clean up of base class
                    base.Dispose(disposing);
                }
            }
        }

        #endregion


    }
}
