/*
 * Holds one group's display name and numeric ID, both supplied to the constructor.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// The GroupViewModel's purpose is to simply contain a seprate collection of GroupedViewModel children,
    /// with its own views. We do this so that the child UI elements of the GroupViewMdel can differ in layout and style
    /// from a standard GroupedViewModel/ListBoxItem.
    /// </summary>
    public class GroupViewModel : ViewModelBase
    {
        #region Constructor
        public GroupViewModel(string groupName, int groupID)
        {
            GroupName = groupName;
            GroupID = groupID;
        }
        #endregion


        #region GroupName
    

        /// <summary>
        /// Private setters keep the name and ID fixed once the constructor has set them.
        /// </summary>
        public string GroupName { get; private set; }

        public int GroupID { get; private set; }

        #endregion // GroupName
    }
}
