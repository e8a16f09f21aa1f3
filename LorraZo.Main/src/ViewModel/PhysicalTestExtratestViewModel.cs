/*
 * Keeps the list of gym extra tests that a therapist can tick while building a physical test plan.
 * The list is loaded lazily: every public entry point first calls InitialiseExtraTests. It then
 * resets, mirrors a concept's tests or deselects one entry. Selection changes coming from the
 * items are passed up to the containing creation view model. The list's default collection view is
 * sorted by Quantity, and WPF bindings to the list use that default view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
  //Note: this class is an extension of the PhysicalTestExtratestControl Class.
  public class PhysicalTestExtratestViewModel
    : ViewModelBase, IPhysicalTestWorkspaceViewModel
  {
    /// <summary>
    /// Holds one selectable item per gym extra test. It is set to an empty list before the query
    /// runs.
    /// </summary>
    List<ExtraTestSelectableViewModel> _extraTest;
    /// <summary>
    /// The default collection view of _extraTest, which carries the Quantity sort.
    /// </summary>
    ICollectionView _displayManualItem;

    /// <summary>
    /// The creation view model that receives selection changes.
    /// </summary>
    PTCreationViewModelBase _parent;
    /// <summary>
    /// Set only at the very end of InitialiseExtraTests. A null query result or an exception leaves
    /// it false, so the next access runs the query again.
    /// </summary>
    bool _areExtraTestsInitialised;

    /// <summary>
    /// Construct the PhysicalTestExtratestControl.
    /// </summary>
    /// <param name="parent">An object ref to the containing test creation view model.</param>
    public PhysicalTestExtratestViewModel(PTCreationViewModelBase parent)
    {
      _parent = parent;
      _areExtraTestsInitialised = false;
    }

    #region IPhysicalTestWorkspaceViewModel Implementation

    public List<ExtraTestSelectableViewModel> ExtraTests
    {
      get
      {
        if (!_areExtraTestsInitialised)
        {
          InitialiseExtraTests();
        }
        return _extraTest;
      }
    }

    public void Reset()
    {
      if (!_areExtraTestsInitialised)
      {
        InitialiseExtraTests();
      }

      if (_extraTest != null)
      {
        foreach (ExtraTestSelectableViewModel test in _extraTest)
        {
          test.IsSelected = false;
        }
      }
    }

    public void SynchroniseExtraWithConceptTest(PTConceptViewModelBase concept)
    {
      if (!_areExtraTestsInitialised)
      {
        InitialiseExtraTests();
      }

      if (_extraTest != null)
      {
        foreach (ExtraTestSelectableViewModel extraTest in _extraTest)
        {
          // The selection becomes an exact copy of the concept's tests, so ticks on tests the
          // concept lacks are cleared.
          extraTest.IsSelected = concept.ContainsExtraTest(extraTest.ExtraTestId);
        }
      }
    }

    public void DeselectExtraTest(ExtraTestViewModel removeItem)
    {
      if (!_areExtraTestsInitialised)
      {
        InitialiseExtraTests();
      }

      if (_extraTest == null)
      {
        return;
      }

      foreach (ExtraTestSelectableViewModel extraTestSelectableViewModel in _extraTest)
      {
        // Stops at the first item whose ID matches, and an unknown ID changes nothing.
        if (extraTestSelectableViewModel.ExtraTestId == removeItem.ExtraTestId)
        {
          extraTestSelectableViewModel.IsSelected = false;
          return;
        }
      }
    }

    /// <summary>
    /// Called back by the items, which are created with this object as their owner.
    /// </summary>
    public void OnPhysicalTestExtraTestSelectionChanged(ExtraTestSelectableViewModel item)
    {
      _parent.OnPhysicalTestExtraTestSelectionChanged(item);
    }

    #endregion
    #region Private Members

    void InitialiseExtraTests()
    {
      if (_areExtraTestsInitialised)
      {
        return;
      }

      _extraTest = new List<ExtraTestSelectableViewModel>();

      List<ExtraTest> extraTestsInGym = null;

      using (UnitOfWork unitOfWork = new UnitOfWork())
      {
        extraTestsInGym = unitOfWork.ExtraTests.GetAllExtraTestsInGym();
      }

      // On a null result the method returns while _extraTest is still empty and the flag is still
      // false.
      if (extraTestsInGym == null)
      {
        return;
      }

      ExtraTestSelectableViewModel extraTestSelectableViewModel;
      foreach (ExtraTest extraTest in extraTestsInGym)
      {
        extraTestSelectableViewModel = new ExtraTestSelectableViewModel(this, extraTest);
        if (extraTestSelectableViewModel != null)
        {
          _extraTest.Add(extraTestSelectableViewModel);
        }
      }

      //Create a _collection that contains a set of grouped items.
      _displayManualItem = CollectionViewSource.GetDefaultView(_extraTest);
      // The ExtraTests property returns the same list, so bound views show the items in this
      // sorted order.
      if (_displayManualItem == null)
      {
        throw new NullReferenceException("_displayManualItem");
      }

      // Order items by Quantity
      SortDescription orderByQuantity = new SortDescription("Quantity", ListSortDirection.Ascending);
      _displayManualItem.SortDescriptions.Add(orderByQuantity);
      _areExtraTestsInitialised = true;
    }

    #endregion
  }
}
