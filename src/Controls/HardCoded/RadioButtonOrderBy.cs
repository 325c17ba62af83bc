/*
 * Radio button for one OrderBy value. EndInit labels it, and checking it writes that value into
 * the shared video search view model's SelectedOrderBy.
 */
using System.ComponentModel;
using System.Windows.Controls;
using static OblaVik.Views.MainWindow;

namespace OblaVik.Controls.HardCoded
{
	public class RadioButtonOrderBy : RadioButton, INotifyPropertyChanged
	{
		#region Properties

		public event PropertyChangedEventHandler PropertyChanged;

		private OrderBy _orderBy;

		public OrderBy OrderBy
		{
			get { return _orderBy; }
			set
			{
				_orderBy = value;

				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("OrderBy"));
				} //if
			} //set
		} //OrderBy

		#endregion Properties

		public override void EndInit()
		{
			Content = OrderBy.GetStringValue();

			// The handler is attached before IsChecked is set below, so checking the Relevance
			// button pushes the default order into the view model.
			Checked += (s, e) => MainWindowViewModel.VideoSearchVM.SelectedOrderBy = OrderBy;

			
			if (OrderBy == OrderBy.Relevance)
			{
				IsChecked = true;
			}

			base.EndInit();

		} //EndInit()
	} //class
} //namespace
