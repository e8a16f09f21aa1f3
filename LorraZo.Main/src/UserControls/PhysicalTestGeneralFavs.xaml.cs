/*
 * User control whose code-behind only loads its markup, an empty grid; it adds no fields, handlers
 * or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using static LorraZo.Model.Enums;


namespace LorraZo.Main.UserControls
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Interaction logic for PhysicalTestGeneralFavs.xaml
    /// </summary>
    public partial class PhysicalTestGeneralFavs : UserControl
    {
        public PhysicalTestGeneralFavs()
        {
            InitializeComponent();
        }
    }
}
