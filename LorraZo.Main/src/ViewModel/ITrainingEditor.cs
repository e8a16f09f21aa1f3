/*
 * Declares the contract for a training editor. It has one entry method for each way of building a
 * training, and each returns an ErrorCodeApp. Getter-only properties expose the view-model behind
 * each of those ways. The rest are parameter-light callbacks grouped by source: equipment items,
 * favourites, quickstarts, strength and cardio protocols, and the training concept.
 */
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Common;

namespace LorraZo.Main.ViewModel
{
    public interface ITrainingEditor
    {
        /// <summary>
        /// Only these option methods return a result; every callback further down returns void.
        /// </summary>
        ErrorCodeApp OnTrainingCustomiseOption();
        ErrorCodeApp OnTrainingFavouritesOption();
        ErrorCodeApp OnTrainingQuickstartOption();
        ErrorCodeApp OnTrainingProtStrengthOption();
        ErrorCodeApp OnTrainingProtCardioOption();

        /// <summary>
        /// Getters without setters, so callers can read these view-models but never replace them
        /// through this interface.
        /// </summary>
        TrainingOptionsViewModel TrainingOptions { get; }
        TrainingListViewModelBase TrainingFavs { get; }
        TrainingQuickstartViewModel TrainingQuickstarts { get; }
        TrainingEquipmentViewModel TrainingCustomise { get; }
        TrainingProtStrengthViewModel TrainingProtStrength { get; }
        TrainingProtCardioViewModel TrainingProtCardio { get; }

        ProtocolStrengthEquipVM ProtStrengthEquip { get; }
        ProtocolCardioEquipVM ProtCardioEquip { get; }

        /// <summary>
        /// Equipment callbacks receive the MachineDetailViewModelBase item, or the parent list with
        /// its item, so the implementer knows which entry is meant.
        /// </summary>
        void OnTrainingItemToBeEdited(MachineDetailViewModelBase item);
        void OnEquipmentItemSelectionChanged(TrainingEquipmentViewModel parent, DisplayItemSelectableViewModel item);
        void OnTrainingItemAdd(MachineDetailViewModelBase item);
        void OnMachineDetailCloseRequest();

        void OnFavPreviewEnabled(TrainingViewModelBase training);
        void OnFavPreviewAdded(TrainingViewModelBase training);
        void OnFavCheckboxChanged(TrainingViewModelBase training);
        void OnFavPreviewCancelled();
        void OnFavSelectionChanged(TrainingViewModelBase training);

        void OnQuickstartPreviewEnabled(QuickstartNameViewModel item);
        /// <summary>
        /// This is the only quickstart callback that passes both the item and a TrainStage.
        /// </summary>
        void OnQuickstartPreviewAdded(TrainItemViewModelBase item, TrainStage trainingStage);
        void OnQuickstartPreviewCancelled();
        void OnQuickstartSelectionChanged(QuickstartNameViewModel item);

        void OnProtStrengthPreviewEnabled(ProtStrengthVM item);
        /// <summary>
        /// Protocol add and cancel calls take no argument, so the implementer must rely on the item
        /// passed by an earlier enabled or selection call.
        /// </summary>
        void OnProtStrengthPreviewAdded();
        void OnProtStrengthPreviewCancelled();
        void OnProtStrengthSelectionChanged(ProtStrengthVM item);

        void OnProtCardioPreviewEnabled(ProtCardioVM item);
        void OnProtCardioPreviewAdded();
        void OnProtCardioPreviewCancelled();
        void OnProtCardioSelectionChanged(ProtCardioVM item);

        /// <summary>
        /// Training concept callbacks carry no data and only signal that something happened.
        /// </summary>
        void OnTrainingConceptReset();
        void OnTrainingConceptItemDeleted();
        void OnTrainingConceptCustomised();
        void OnTrainingConceptChanged();

        bool SubSheetEnabled { get; }
    }
}
