/*
 * Presents one training in a list. It shows the training's ID and its activity state, both as an
 * enum and as localized text. It also gives a short summary of how many main exercises the
 * training has and whether warm-up and cool-down stages exist.
 */
#region << Using >>

using System;
using System.Text;
using System.ComponentModel;

using LorraZo.Business;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;

#endregion << Using >>

namespace LorraZo.Main.ViewModel
{
    public class CMTrainingViewModel : ViewModelBase
    {
        #region << Fields >>

        Training _training;


        #endregion

        #region << constructor >>

        public CMTrainingViewModel(Training training)
        {
            _training = training;
        }

        #endregion << constructor >>

        #region << properties >>

        public int TrainingID
        {
            get { return _training.TrainingID; }
        }

        /// <summary>
        /// The state is converted from the stored ID on every read and is not cached.
        /// </summary>
        public string TrainingState
        {
            get
            {
                Model.Enums.ActivityState enmState = Model.ActivityState.Convert(_training.ActivityStateID);
                return StringLibrary.GetTrainingActivityState(enmState);
            }
        }

        public Model.Enums.ActivityState TrainingStateEnum
        {
            get { return Model.ActivityState.Convert(_training.ActivityStateID); }
        }

        /// <summary>
        /// Each read opens a unit of work and queries the counts again. For 5 main, 2 warm-up and 0
        /// cool-down items, the text is 5, a space and Strings.Button_Exercises, then " + " and
        /// Strings.TrainStage_Warmup. A failed query gives an empty string.
        /// </summary>
        public string Description
        {
            get
            {
                // number of exercises
                int countWarmup, countMain, countCooldown;
                bool ok;

                using (UnitOfWork uow = new UnitOfWork())
                {
                    ok = uow.Trainings.GetExerciseCountPerStage(_training.TrainingID,
                                                    out countWarmup, out countMain, out countCooldown);
                }
                if (!ok)
                    return "";

                else
                {
                    string strDesc = "";
                    strDesc += countMain + " " + Strings.Button_Exercises;
 
                    strDesc += countWarmup > 0 ? " + " + Strings.TrainStage_Warmup : "";
                    strDesc += countCooldown > 0 ? " + " + Strings.TrainStage_CoolDown : "";
                    return strDesc;
                }

            }
        }

        #endregion << properties >>
    }

}
