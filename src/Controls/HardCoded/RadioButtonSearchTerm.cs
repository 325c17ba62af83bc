/*
 * Radio button for one SearchTerm value. EndInit labels it, and checking it writes that value into
 * the shared video search view model's SelectedSearchTerm.
 */
using System.ComponentModel;
using System.Windows.Controls;
using static OblaVik.Views.MainWindow;

namespace OblaVik.Controls.HardCoded
{
	public class RadioButtonSearchTerm : RadioButton, INotifyPropertyChanged
	{
		#region Properties

		public event PropertyChangedEventHandler PropertyChanged;

		private SearchTerm _term;

		public SearchTerm Term
		{
			get { return _term; }
			set
			{
				_term = value;

				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Term"));
				} //if
			} //set
		} //Term

		#endregion Properties

		public override void EndInit()
		{
			Content = Term.GetStringValue();

			// The handler is attached before IsChecked is set below, so checking the Default
			// button pushes the default term into the view model.
			Checked += (s, e) => MainWindowViewModel.VideoSearchVM.SelectedSearchTerm = Term;

			if (Term == SearchTerm.Default)
			{
				IsChecked = true;
			}

			base.EndInit();

		} //EndInit()
	} //class
} //namespace
