/*
 * Represents one strength machine as a selectable tile in a physical test plan. The constructor
 * loads the machine once and sets the display name, the icon and whether the machine and any of
 * its exercises are in the gym. When a machine has more than one exercise, an exercise dialog view
 * model is created on first access and supplies the chosen exercise IDs. The select command only
 * reports to the parent, which decides what selection means. Dispose releases the dialog and the
 * icon.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.Common.HelperFunctions;
using LorraZo.Main.ViewModelHelper;

namespace LorraZo.Main.ViewModel
{ 
  public class DisplayPTStrengthSelectVM
    : ViewModelBase
  {
    #region Data members
    /// <summary>
    /// The caller's exercise ID list, which is kept and handed on as it is. A null list counts as
    /// having no sub-exercises.
    /// </summary>
    private readonly List<int>               _availableExerIDs = null;
    private ExerciseDialogViewModel         _exerciseList;

    private bool                            _isSelected;
    private readonly PTStrengthEquipViewModel      _parent;
    private RelayCommand                    _selectItemCommand;
    private bool                            disposed;
    #endregion // Data members

    #region Constructor
    public DisplayPTStrengthSelectVM(PTStrengthEquipViewModel parent, int machineID, List<int> exerIDs)
    {
      _parent                         = parent;
      _availableExerIDs               = exerIDs;

      Machine machine;
      using (UnitOfWork unitOfWork = new UnitOfWork())
      {
        machine = unitOfWork.Machines.GetByPrimaryKey(machineID);
      }

      // If the machine is not found, the names and icon stay null, InGym stays false and DeviceId
      // stays 0.
      if (machine == null)
      {
        return;
      }

      this.ItemShortName              = machine.ShortName;
      this.ItemLongName               = machine.Name;
      // The icon is resolved against the parent's MachineIconDir. ContainsValidIcon is false when
      // this comes back null.
      this.IconBitmapImage            = IconHelper.GetIconAsBitmapImage(_parent.MachineIconDir, machine.Icon);
      this.InGym                      = AreAnyExercisesInGym (machine.InGym, exerIDs);
      this.DeviceId                   = machineID;
    }
    #endregion // Constructor

    #region Presentation Properties

    public String ItemShortName { get; private set; }
    public String ItemLongName { get; private set; }
    public BitmapImage IconBitmapImage { get; private set; }
    public bool InGym { get; private set; }
    public int DeviceId { get; private set; }

    public bool ContainsValidIcon
    {
      get
      {
        return this.IconBitmapImage != null;
      }
    }

    public bool ContainsMultipleSubExercises
    {
      get
      {
        return (_availableExerIDs != null && _availableExerIDs.Count > 1);
      }
    }

    public ExerciseDialogViewModel ExerciseList
    {
      get
      {
        // The dialog is created once and only when there is more than one exercise. With zero or
        // one exercise this returns null.
        if ((_exerciseList == null) && (_availableExerIDs != null) && (_availableExerIDs.Count > 1))
        {
          _exerciseList = new ExerciseDialogViewModel(_availableExerIDs, DeviceId);
        }

        return _exerciseList;
      }
    }

    public List<int> SelectedExerciseIDs
    {
      get
      {
        // When the dialog exists, the user's picks in it are returned. Otherwise the full list is
        // returned, which has at most one ID or is null.
        if ( this.ExerciseList != null)
        {
          return this.ExerciseList.GetSelectedExerIDs();
        }

        return _availableExerIDs;
      }
    }

    public bool IsSelected
    {
      get { return _isSelected; }
      set
      {
        // Returning early on an unchanged value avoids sending a redundant PropertyChanged.
        if (value == _isSelected)
        {
          return;
        }

        _isSelected = value;
        base.OnPropertyChanged("IsSelected");
      }
    }

    #endregion // Presentation Properties

    #region Command Properties

    public ICommand SelectItemCommand
    {
      get
      {
        if (_selectItemCommand == null)
        {
          // The command has no CanExecute and ignores its parameter.
          _selectItemCommand = new RelayCommand(param => this.SelectItem());
        }

        return _selectItemCommand;
      }
    }
    #endregion // Command Properties

    #region Private Methods

    private void SelectItem()
    {
      // IsSelected is not changed here. The parent is expected to set it.
      _parent.OnPTStrengthSelectionChanged(this);
    }

    /// <summary>
    /// Returns true as soon as one exercise is in the gym. A machine flag of 0 returns false
    /// without opening a unit of work, and an empty list also gives false.
    /// </summary>
    bool AreAnyExercisesInGym(sbyte machineInGym, List<int> exerIDs)
    {
      // First check the machine in gym
      if (machineInGym == 0 || exerIDs == null)
      {
        return false;
      }

      // Then check the exercises in gym.
      using (UnitOfWork unitOfWork = new UnitOfWork())
      {
        foreach (int exerId in exerIDs)
        {
          if (unitOfWork.Exercises.IsExerciseInGym(exerId))
          {
            return true;
          }
        }
      }
      return false;
    }
    #endregion // Private Methods

    #region Dispose ViewModel

    /// <summary>
    /// The flag makes repeated calls a no-op. An exception is logged, leaves disposed false, and
    /// still lets base.Dispose run in the finally block.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!this.disposed)
      {
        try
        {
          if (disposing)
          {
            // dispose managed resources
            if (_exerciseList != null)
            {
              _exerciseList.Dispose();
            }
            this.IconBitmapImage = null;
          }

          disposed = true;
        }
        catch (Exception ex)
        {
          ErrorLogFile.LogException(ex);
        }
        finally
        {
          base.Dispose(disposing);
        }
      }
    }
    #endregion // Dispose ViewModel
  }
}
