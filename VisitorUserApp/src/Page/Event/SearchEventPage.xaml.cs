/*
 * Code-behind for an event search page. It keeps a page model property that raises a change
 * notification only when the value actually changes. It tints Material text fields while they have
 * focus, and it sends each search bar edit to the bound page model's search command.
 */
using VisitorUserApp.PageModel.Event;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;

namespace VisitorUserApp.Page.Event
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchEventPage : ContentPage
    {
        SearchEventPageModel pageModel;
        public SearchEventPageModel PageModel
        {
            get { return pageModel; }
            set
            {
                // Returning early on an equal value avoids raising PropertyChanged again for the
                // same page model.
                if (Equals(pageModel, value))
                    return;

                pageModel = value;
                OnPropertyChanged(nameof(PageModel));
            }
        }
        public SearchEventPage()
        {
            InitializeComponent();
        }

        private void MaterialTextField_Focused(object sender, FocusEventArgs e)
        {
            if (sender is MaterialTextField)
            {
                (sender as MaterialTextField).BackgroundColor = Color.FromHex("#F3F1FF");
            }
        }

        private void MaterialTextField_Unfocused(object sender, FocusEventArgs e)
        {
            if (sender is MaterialTextField)
            {
                MaterialTextField materialTextField = (sender as MaterialTextField);
                // A field that still has text keeps its focus tint after losing focus; only empty
                // fields go back to white.
                if (string.IsNullOrEmpty(materialTextField.Text))
                {
                    materialTextField.BackgroundColor = Color.FromHex("#FFFFFF");
                }
            }
        }

        /// <summary>
        /// Reads the command from BindingContext rather than the PageModel property, and passes the
        /// new text as the command parameter on every text change.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as SearchEventPageModel).SearchEventCommand.Execute(e.NewTextValue);

        }
    }
}
