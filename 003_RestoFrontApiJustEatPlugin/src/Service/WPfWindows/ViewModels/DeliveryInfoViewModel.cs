/*
 * View model bound by the delivery info window. It holds fixed texts from Language, a body
 * formatted with the delivery number, and a close command that raises RequestClose for the view to
 * handle.
 */
using System;
using System.Windows.Input;
using Resto.Front.Api.JustEatPlugin.Resources;

namespace Resto.Front.Api.JustEatPlugin.Service.WPfWindows.ViewModels
{
	/// <summary>
	/// Texts of the delivery info window for one delivery; the close button raises RequestClose.
	/// </summary>
	public class DeliveryInfoViewModel
	{
		public DeliveryInfoViewModel(string deliveryNumber)
		{
			// The delivery number is passed to BodyText as format argument 0.
			Body = string.Format(Language.BodyText, deliveryNumber);
			CloseCommand = new CloseWindowCommand(this);
		}

		public event EventHandler RequestClose;

		public string Title => Language.TitleText;

		public string Body { get; }

		public string Message => Language.CouldntFindCourier;

		public string CloseText => Language.CloseText;

		public ICommand CloseCommand { get; }

		private sealed class CloseWindowCommand : ICommand
		{
			private readonly DeliveryInfoViewModel viewModel;

			public CloseWindowCommand(DeliveryInfoViewModel viewModel) => this.viewModel = viewModel;

			/// <summary>
			/// CanExecute never changes, so this event keeps no handlers.
			/// </summary>
			public event EventHandler CanExecuteChanged { add { } remove { } }

			public bool CanExecute(object parameter) => true;

			/// <summary>
			/// Does nothing when no handler is attached to RequestClose.
			/// </summary>
			public void Execute(object parameter) => viewModel.RequestClose?.Invoke(viewModel, EventArgs.Empty);
		}
	}
}
