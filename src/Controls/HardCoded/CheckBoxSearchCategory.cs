/*
 * Check box for one SearchCategories value, labelled in EndInit from that value's string; setting
 * Category raises PropertyChanged.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace OblaVik.Controls.HardCoded
{
	public class CheckBoxSearchCategory : CheckBox, INotifyPropertyChanged
	{
		#region Properties

		private SearchCategories _category;

		public SearchCategories Category
		{
			get { return _category; }
			set
			{
				_category = value;

				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Category"));
				} //if
			} //set
		} //Category

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion Properties

		/// <summary>
		/// Runs after XAML has applied its properties, so Category already holds its markup value
		/// when the label is built.
		/// </summary>
		public override void EndInit()
		{
			Content = Category.GetStringValue();
			base.EndInit();
		} //EndInit()
	} //class
} //namespace
