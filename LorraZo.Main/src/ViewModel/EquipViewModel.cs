/*
 * Wraps one Machine entity for the equipment settings list. Property setters write straight into
 * the entity and tell the owning ManageEquipVM that a save is pending. The icon is never shown
 * from its stored location. Instead it is copied into a temp directory under a numbered name, and
 * the UI binds to a BitmapImage of that copy. Choosing, replacing or deleting an icon updates the
 * temp path, the shown image and the entity's Icon name together, and sets the IconChanged flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

using LorraZo.Model;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;

using LorraZo.Main.ViewModelHelper;

namespace LorraZo.Main.ViewModel
{
  /// <summary>
  /// This represents a ViewModel which holds a reference to a Machine and has several bindings to it for General Settings UI. 
  /// </summary>
  public class EquipViewModel : ViewModelBase
  {
	#region Constructor

	/// <summary>
	/// An empty Icon name skips the copy and leaves no image. If the stored file is missing,
	/// CopyIconToTempFile returns an empty path, and that empty path is what the image is then
	/// created from.
	/// </summary>
	public EquipViewModel(ManageEquipVM parent, Machine machine, string machineIconDir, string tempMachineIconDir)
    {
        _parent = parent;

        // we need to keep the ref to the Machine because in the Save operation of the responsible
        // ManageEquipVM, the items Machine are saved based on the visible list of VMs 
        // (not based on the initial List<Machine>), that's why one cannot relay that these items
        // are saved as INotifyPropertyChanged
        _machine = machine;

		// image file handling
		_machineIconDir = machineIconDir;
		_tempMachineIconDir = tempMachineIconDir;
		// Every temp icon of this machine is named after its five-digit zero-padded ID. For
		// example, MachineID 42 gives 00042, so a chosen picture.png is stored as 00042.png,
		// whatever the user's file was called.
		DEFAULT_ICON_FILENAME = _machine.MachineID.ToString("D5");
		// Counter for CopyIconToTempFile; each copy takes the next number as its prefix.
		_filePrefix = 0;

		// if there is no equip icon at first glance, don't do anything further
		if (_machine.Icon != string.Empty)
		{
			// 1) check if there is an equip image
			string sourceFile = Path.Combine(_machineIconDir, _machine.Icon);
			string fileExt = Path.GetExtension(sourceFile);

			// 2) copy the source image to temp directory with a temp equip icon name
			string destFilename = DEFAULT_ICON_FILENAME + fileExt;
			_tempIconPath = CopyIconToTempFile(sourceFile, destFilename);

			// 3) then set the binding BitmapImage for the UI to access the temp file
			_iconBitmapImage = BitmapImageCreation.CreateNewBitmapImage(_tempIconPath);
		}
		else
		{
			_tempIconPath = "";
			_iconBitmapImage = null;
		}
		// These fields are assigned directly rather than through the properties, so building the
		// item reports no pending save.
		_iconChanged = false;
		_editMode = false;
    }

    #endregion // Constructor

	#region Binding Properties

	public Machine DBMachine
	{
		get
		{
			return _machine;
		}
	}

	public int MachineID
    {
        get
        {
			return _machine.MachineID;
        }
    }

	public string Name
    {
		get { return _machine.Name; }
		set
		{
			if (value == _machine.Name)
			{
				return;
			}

			_machine.Name = value;

			// Each setter changes the Machine entity itself and then notifies the parent so that
			// its save becomes available.
			this.OnEquipSavePending();

            base.OnPropertyChanged("Name");
		}
    }

    public string ShortName
    {
		get { return _machine.ShortName; }
		set
		{
			if (value == _machine.ShortName)
			{
				return;
			}

			_machine.ShortName = value;

			this.OnEquipSavePending();

            base.OnPropertyChanged("ShortName");
		}
    }

	public bool EditMode
	{
	  	get { return _editMode; }
	  	set
	  	{
			if (value == _editMode)
			{
				return;
			}

			_editMode = value;
			base.OnPropertyChanged("EditMode");
	  	}
	}

	/// <summary>
	/// InGym is stored as an sbyte: any nonzero value reads as selected, and the setter writes only
	/// 0 or 1. So a stored 2 that is set to true becomes 1 and marks a save pending.
	/// </summary>
	public bool IsSelected
	{
		// has to convert from sbyte to bool
		get
		{
			if (_machine.InGym != 0)
				return true;
			else
				return false;
		}
		set
		{
			// has to convert from bool to sbyte
			sbyte newInGym = (value == false) ? (sbyte)0 : (sbyte)1;
			if (newInGym == _machine.InGym)
			{
				return;
			}

			_machine.InGym = newInGym;

			this.OnEquipSavePending();

			base.OnPropertyChanged("IsSelected");
		}
	}

	public string IconName
	{
		get { return _machine.Icon; }
		set
		{
			if (value == _machine.Icon)
			{
				return;
			}

			_machine.Icon = value;

			this.OnEquipSavePending();

            base.OnPropertyChanged("IconName");
		}
	}

	public string TempIconPath
	{
		get
		{
			return _tempIconPath;
		}
	}

	public BitmapImage IconBitmapImage
	{
		get { return _iconBitmapImage; }
		set 
		{
            // Also raises ContainsValidIcon, because that property only reflects whether the image
            // is null.
            if (value == _iconBitmapImage) return;

            _iconBitmapImage = value;

			this.OnEquipSavePending();

            base.OnPropertyChanged("ContainsValidIcon");
			base.OnPropertyChanged("IconBitmapImage");
		}
	}

	public bool ContainsValidIcon
	{
		get
		{
			if (_iconBitmapImage == null)
				return false;
			else
				return true;
		}
	}

	public bool IconChanged
	{
		get { return _iconChanged; }
		set
		{
			if (value == _iconChanged)
			{
				return;
			}

			_iconChanged = value;

            base.OnPropertyChanged("IconChanged");
		}
	}

    #endregion // Binding Properties

	#region Command Properties

	public ICommand EditEquipCommand
	{
		get
		{
			return _editEquipCommand ??
				   (_editEquipCommand =
					new RelayCommand(param => EditEquip()));
		}
	}

	public ICommand ConfirmEditEquipCommand
	{
		get
		{
			return _confirmEditEquipCommand ??
				   (_confirmEditEquipCommand =
					new RelayCommand(param => ConfirmEditEquip()));
		}
	}

	public ICommand AddIconCommand
	{
		get
		{
			return _addIconCommand ??
				   (_addIconCommand =
					new RelayCommand(param => AddIcon()));
		}
	}

	public ICommand EditIconCommand
	{
		get
		{
			return _editIconCommand ??
				   (_editIconCommand =
					new RelayCommand(param => EditIcon()));
		}
	}

	public ICommand DeleteIconCommand
	{
		get
		{
			return _deleteIconCommand ??
				   (_deleteIconCommand =
					new RelayCommand(param => DeleteIcon()));
		}
	}

    #endregion //Commands

    #region Private Methods

    private void EditEquip()
    {
		EditMode = true;
    }

	private void ConfirmEditEquip()
	{
		EditMode = false;
	}

	private void AddIcon()
	{
		SelectNewImage();
	}

	private void EditIcon()
	{
		SelectNewImage();
	}

	/// <summary>
	/// Clears the temp path, the shown image and the stored icon name; each setter used here marks
	/// a save pending. _iconChanged is set on the field, so no IconChanged notification is raised.
	/// </summary>
	private void DeleteIcon()
	{
		_tempIconPath = "";
		this.IconBitmapImage = null;
		this.IconName = "";
		_iconChanged = true;
	}

	/// <summary>
	/// Used for both adding and replacing an icon. Each pick is copied under the next prefix, so
	/// earlier temp copies are not overwritten. For example, a second pick of photo.jpg for machine
	/// 42 yields 2_00042.jpg, while IconName becomes 00042.jpg without the prefix.
	/// </summary>
	private void SetIcon(string sourceFile)
	{
		// regardless of the file name of the picture chosen by the user, we would like to save it as
		// MachineID.Ext

		// 1) determine name of the file to read from the user
		string fileExt = Path.GetExtension(sourceFile);

		// 2) copy the image file to the destination with the DEFAULT_ICON_FILENAME
		string destFilename = DEFAULT_ICON_FILENAME + fileExt;
		_tempIconPath = CopyIconToTempFile(sourceFile, destFilename);

		// 3) then set the binding BitmapImage for the UI to access the temp file
		this.IconBitmapImage = BitmapImageCreation.CreateNewBitmapImage(_tempIconPath);
		this.IconName = destFilename;

		// keep flag (for saving)
		_iconChanged = true;
	}

	/// <summary>
	/// Returns the full path of the copy, or an empty string when the source does not exist. The
	/// prefix grows with each call on this item: the first copy of 00042.png is 1_00042.png, the
	/// next is 2_00042.png. A failure to create the directory is swallowed here, so File.Copy then
	/// throws to the caller.
	/// </summary>
	private string CopyIconToTempFile(string sourcePath, string destFilename)
	{
		// check if that image path even exists (it might have been destroyed by the user before)
		if (!File.Exists(sourcePath))
			return "";


		// generate a unique filename based on the DEFAULT_ICON_FILENAME
		_filePrefix++;
		string newFilename = _filePrefix.ToString() + "_" + destFilename;
		string destFilePath = Path.Combine(_tempMachineIconDir, newFilename);
		if (!Directory.Exists(_tempMachineIconDir))
		{
			try
			{
				Directory.CreateDirectory(_tempMachineIconDir);
			}
			catch
			{ }
		}

		// actually copy the source file to the created destination directory file (rewrite if it already exists)
		File.Copy(sourcePath, destFilePath, true);

		// done
		return destFilePath;
	}

	/// <summary>
	/// Opens a file dialog starting at C:\, filtered to PNG, BMP, JPG and GIF with an All files
	/// fallback. Only a confirmed choice reaches SetIcon, and any exception from copying or loading
	/// the picture is logged here rather than passed on.
	/// </summary>
	private void SelectNewImage()
	{
		try
		{
			OpenFileDialog dlg = new OpenFileDialog();

			// in the form
			// FILENAME.EXT
			dlg.FileName = "machine icon";

			// is apended to the file automatically
			dlg.DefaultExt = ".bmp";

			// and filtered to these image types
			dlg.Filter = "Image Files (*.PNG;*.BMP;*.JPG;*.GIF)|*.PNG;*.BMP;*.JPG;*.GIF|All files (*.*)|*.*";

			// and the file should exist
			dlg.CheckFileExists = true;
            dlg.InitialDirectory = @"C:\";
            dlg.Title = "Machine Icon";

			// Show the dialog
			bool? result = dlg.ShowDialog();


			// Process data. Prozess the result only if !=Cancel
			if (result == true)
			{
				// otherwise read out the selected file
				string filePath = dlg.FileName;

                // This is the changeItem event trigger should Raise the Property Changed refreshing the visible items
                SetIcon(filePath);
			}
		}
		catch (Exception ex)
		{
			ErrorLogFile.LogException(ex);
		}
	}

    // inform parent to show save button
    private void OnEquipSavePending()
    {
        // Because of this null check, an item built without an owner still accepts edits but
        // reports no pending save.
        if (_parent != null)
        {
            _parent.OnEquipSavePending();
        }

    }


	#endregion // Private Methods

	#region IDisposable

	/// <summary>
	/// The override only sets the disposed flag and passes on to the base class, once per instance.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (!this.disposed)
		{
			try
			{
				if (disposing)
				{
					// Free other resources it references here
				}

				// Indicate that the instance has been disposed.
				this.disposed = true;
			}
			catch (Exception ex)
			{
				ErrorLogFile.LogException(ex);
			}
			finally
			{
				// Dispose() any parents resources
				base.Dispose(disposing);
			}
		}
	}

	#endregion // IDisposable

	#region Members

	private Machine _machine;
	private string _tempIconPath;			// temp path
	private BitmapImage _iconBitmapImage;	// image to show in the UI
	private bool _iconChanged;
	private string _machineIconDir;
	private string _tempMachineIconDir;
	private int _filePrefix;
	/// <summary>
	/// Set once in the constructor from the machine ID.
	/// </summary>
	private string DEFAULT_ICON_FILENAME;

	// do this when a truly handled object was double-clicked
	private bool _editMode;

	// keeping ref ...
	protected ManageEquipVM _parent;

    private ICommand _editEquipCommand;
	private ICommand _confirmEditEquipCommand;
	
	private ICommand _addIconCommand;
	private ICommand _editIconCommand;
	private ICommand _deleteIconCommand;

	private bool disposed;


	#endregion // Members

  }
}
