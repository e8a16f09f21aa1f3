/*
 * Code-behind that only loads its markup through InitializeComponent; the XAML is an empty user
 * control.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Security.Permissions;

namespace LorraZo.Main.UserControls
{
	/// <summary>
	/// Interaction logic for ManageCCDiagnose.xaml
	/// </summary>
	public partial class ManageCCDiagnose : UserControl
	{
		public ManageCCDiagnose()
		{
			this.InitializeComponent();
		}
	}
}
