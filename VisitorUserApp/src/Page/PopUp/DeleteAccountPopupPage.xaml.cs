/*
 * Shows a popup where the user types text and then confirms or cancels, and reports the outcome to
 * the caller as a Task. The page is its own binding context, so the XAML binds to its two commands
 * and to TypedText. OnAppearing creates the completion source behind PopupClosedTask, so a caller
 * should await that task only after the page has appeared. Confirm completes the task with the
 * typed text, and cancel completes it with null.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteAccountPopupPage : PopupPage
    {
        private ICommand _closePopupCommand;
        /// <summary>
        /// Like the other setters, this one returns early on an equal value, so change
        /// notifications fire only on a real change.
        /// </summary>
        public ICommand ClosePopupCommand
        {
            get => _closePopupCommand;
            set
            {
                if (object.Equals(_closePopupCommand, value))
                    return;
                _closePopupCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get => _cancelCommand;
            set
            {
                if (object.Equals(_cancelCommand, value))
                    return;
                _cancelCommand = value;
                OnPropertyChanged();
            }
        }

        private TaskCompletionSource<string> _taskCompletionSource;
        /// <summary>
        /// Before OnAppearing runs, the source is null, so read this only after the page has
        /// appeared.
        /// </summary>
        public Task<string> PopupClosedTask => _taskCompletionSource.Task;

        private string _typedText;
        public string TypedText
        {
            get => _typedText;
            set
            {
                if (string.Equals(_typedText, value, StringComparison.Ordinal))
                    return;
                _typedText = value;
                OnPropertyChanged();
            }
        }

        public DeleteAccountPopupPage()
        {
            InitializeComponent();

            ClosePopupCommand = new Command(async () => await ClosePopupAsync());
            CancelCommand = new Command(async () => await CancelPopup());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            BindingContext = this;                                                      
            // Sets the width to 80% of the screen in device-independent units: a 1080-pixel screen
            // at density 2.5 gives 432 units, so the request is 345.6.
            ContentGrid.WidthRequest = 0.8 * (DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density);
            // A new source is made on each appearance, so anyone who awaited an earlier task keeps
            // that older task.
            _taskCompletionSource = new TaskCompletionSource<string>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private async Task CancelPopup()
        {
           await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
           _taskCompletionSource?.SetResult(null);
        }

        private async Task ClosePopupAsync()
        {
            // Confirming with null or empty text leaves the popup open and the task pending.
            if (string.IsNullOrEmpty(TypedText))
            {
                return;
            }

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            // The result is set only after the popup is removed, so the caller resumes with the
            // page gone. Cancel sets a null result.
            _taskCompletionSource?.SetResult(TypedText);
        }
    }
}
