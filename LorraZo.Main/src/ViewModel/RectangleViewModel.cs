/*
 * Holds a rectangle's position and size for data binding. Each setter ignores a value equal to the
 * current one; otherwise it stores the value and raises a change notification named after the
 * property.
 */
namespace LorraZo.Main.ViewModel
{
	/*===========================================================================
	 * CLASS RectangleViewModel --> VIEWMODEL
	 *=========================================================================*/
	public class RectangleViewModel : ViewModelBase
	{
		#region global variables
		private double _x;
		private double _y;
		private double _width;
		private double _height;
		#endregion global variables


		/*=======================================================================
		 * CONSTRUCTOR
		 *=====================================================================*/
		public RectangleViewModel(double x, double y, double width, double height)
		{
			// The constructor writes the fields directly, so no change notifications are raised
			// for the starting values.
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}


		public double X
		{
			get
			{
				return _x;
			}
			set
			{
				// Uses exact double equality, so any difference, however small, counts as a change
				// and raises a notification.
				if (value == _x)
					return;

				_x = value;
				base.OnPropertyChanged("X");
			}
		}

		public double Y
		{
			get
			{
				return _y;
			}
			set
			{
				if (value == _y)
					return;

				_y = value;
				base.OnPropertyChanged("Y");
			}
		}
		public double Width
		{
			get
			{
				return _width;
			}
			set
			{
				if (value == _width)
					return;

				_width = value;
				base.OnPropertyChanged("Width");
			}
		}

		public double Height
		{
			get
			{
				return _height;
			}
			set
			{
				if (value == _height)
					return;

				_height = value;
				base.OnPropertyChanged("Height");
			}
		}
	}
}
