/*
 * Chat control that takes the main window's current chat view model, appends the local user's own
 * messages to its list through the ShowMessage callback, and sends typed text when Enter is
 * pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OblaVik.Models;
using OblaVik.ViewModels;

namespace OblaVik.Views {
	public partial class Chat : UserControl {

		ChatViewModel vm;

		public Chat() {
			InitializeComponent();
			// The current view must already be a ChatViewModel when this control is built.
			vm = MainWindow.MainWindowViewModel.View as ChatViewModel;
			vm.ShowMessage = ShowmyText;
		}

		void ShowmyText() {
			vm.Messages.Add(new ChatMessage() { 
				Text = vm.Text,
				UserName = App.ThisUser.Name,
				Time = DateTime.Now.ToShortTimeString()
			});
			vm.Text = string.Empty;
		}

		void TextBox_KeyUp(object sender, KeyEventArgs e) {
			// Copying on every key release keeps vm.Text current before the Enter check below.
			vm.Text = (sender as TextBox).Text;
			if (e.Key == Key.Return) {
				if (! String.IsNullOrEmpty(vm.Text)) {
					vm.SendTextMessage.Execute(null);
				}
			}
		}
	}
}
