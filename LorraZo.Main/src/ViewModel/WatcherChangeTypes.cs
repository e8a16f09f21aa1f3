using System;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    ///  Describes the types of changes to a file in a watched directory.
    /// </summary>
    [Flags]
    public enum WatcherChangeTypes
    {
        /// <summary>
        /// A file in the watched directory was created.
        /// </summary>
        Created = 1,
        /// <summary>
        /// A file in the watched directory was deleted.
        /// </summary>
        Deleted = 2,
        /// <summary>
        /// A change was made to a file in the watched directory.
        /// </summary>
        Changed = 4,
        /// <summary>
        /// A file in the watched directory was renamed.
        /// </summary>
        Renamed = 8,
        /// <summary>
        /// A combination of Created, Deleted, Changed and Renamed.
        /// </summary>
        All = 15,
    }

}
