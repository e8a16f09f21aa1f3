using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the training default settings of the DB.
    /// </summary>
    public interface ITrainingDefaultRepository : IGenericRepository<TrainingDefault>
    {
        /// <summary>
        /// Gets the complete training default setting for a given setting.
        /// </summary>
        /// <param name="settingName">The name of the setting to retrieve.</param>
        TrainingDefault GetTrainingDefaultSetting(TrainingDefaultEnum settingName);

        /// <summary>
        /// Gets the value of a training default setting for a given setting.
        /// </summary>
        /// <param name="settingName">The name of the setting to retrieve.</param>
        int GetTrainingDefaultValue(TrainingDefaultEnum settingName);

        /// <summary>
        /// Updates the value of a training default setting for a given setting.
        /// </summary>
        /// <param name="settingName">The name of the setting to update.</param>
        /// <param name="value">The new value for the setting.</param>
        void SetTrainingDefaultValue(TrainingDefaultEnum settingName, int value);

        /// <summary>
        /// Gets the default relative value for strength training.
        /// </summary>
        int GetDefStrengthRelativeValue();

        /// <summary>
        /// Gets the default relative value of the maximum heart rate for a machine.
        /// </summary>
        /// <param name="machineID">The ID of the machine.</param>
        int GetDefHRMaxRelativeValue(int machineID);

        /// <summary>
        /// Gets the default absolute value for strength training of a quantity.
        /// </summary>
        /// <param name="quan">The quantity.</param>
        int GetDefStrengthAbsoluteValue(QuantityID quan);

        /// <summary>
        /// Gets the default absolute value for cardio training of a machine and quantity.
        /// </summary>
        /// <param name="machineID">The ID of the machine.</param>
        /// <param name="quan">The quantity.</param>
        int GetDefCardioAbsoluteValue(int machineID, QuantityID quan);

        /// <summary>
        /// Gets the default basis for strength training targets.
        /// </summary>
        Enums.TrainingTargetBasis GetDefaultStrengthTrainBaseValue();

        /// <summary>
        /// Gets the default basis for heart rate training targets.
        /// </summary>
        Enums.TrainingTargetBasis GetDefaultHrTrainBaseValue();

        /// <summary>
        /// Gets the default client adjustment of trainings.
        /// </summary>
        Enums.TrainingClientAdjustment GetDefaultTrainClientAdjustValue();
    }
}
