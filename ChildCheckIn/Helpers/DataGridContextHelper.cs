/*
 * Gives DataGrid columns, which sit outside the visual tree, the grid's DataContext. The static
 * constructor makes the property inheritable on columns and hooks grid changes, and the callback
 * copies each new value to the columns.
 */
using System.Windows;
using System.Windows.Controls;

namespace ChildCheckIn.Helpers
{
	internal class DataGridContextHelper
	{
		/// <summary>
		/// Initializes static members of the <see cref="DataGridContextHelper"/> class.
		/// </summary>
		static DataGridContextHelper()
		{
			// register attached properties - make them inheritable
			FrameworkElement.DataContextProperty.AddOwner(typeof(DataGridColumn));
			FrameworkElement.DataContextProperty.OverrideMetadata(typeof(DataGrid),
					new FrameworkPropertyMetadata(null,
							FrameworkPropertyMetadataOptions.Inherits,
							OnDataContextChanged));
		}

		public static void OnDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DataGrid dg = d as DataGrid;
			if (dg != null)
			{
				// Only columns present at the time of the change get the value; columns added
				// later wait for the next change.
				foreach (DataGridColumn column in dg.Columns)
				{
					column.SetValue(FrameworkElement.DataContextProperty, e.NewValue);
				}
			}
		}
	}
}
