/*
 * Shows one freebie from the checkout transaction and lets the user add it to or remove it from
 * the transaction's chosen list. The list page passes its Transaction to Init, and Init takes the
 * freebie to show from Transaction.SelectedFreebiesProduct. On each appearance, the button's text
 * and colors are set from whether that freebie is already in CheckOutFreebiesProducts. Pressing
 * the button adds or removes the freebie, then pops back and hands the same Transaction to the
 * previous page model so it can recount the selection.
 */
using System;
using System.Linq;
using System.Windows.Input;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Membership;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Membership
{
    public class FreebiesDetailsPageModel : BasePageModel
    {
        /// <summary>
        /// Starts as an empty transaction so bindings have an object before Init runs; Init
        /// replaces it only when given a TransactionViewModel.
        /// </summary>
        private TransactionViewModel _transaction = new TransactionViewModel();
        public TransactionViewModel Transaction
        {
            get => _transaction;
            set
            {
                if (Equals(_transaction, value))
                    return;
                _transaction = value;
                RaisePropertyChanged(nameof(Transaction));
            }
        }

        private FreebiesViewModel _selectedFreebie = new FreebiesViewModel();
        public FreebiesViewModel SelectedFreebie
        {
            get => _selectedFreebie;
            set
            {
                if (Equals(_selectedFreebie, value))
                    return;
                _selectedFreebie = value;
                RaisePropertyChanged(nameof(SelectedFreebie));
            }
        }

        private ICommand _selectBookCommand;
        public ICommand SelectBookCommand
        {
            get => _selectBookCommand;
            set
            {
                if (Equals(_selectBookCommand, value))
                    return;
                _selectBookCommand = value;
                RaisePropertyChanged(nameof(SelectBookCommand));
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        private string _buttonText;
        public string ButtonText
        {
            get => _buttonText;
            set
            {
                if (string.Equals(_buttonText, value, StringComparison.Ordinal))
                    return;
                _buttonText = value;
                RaisePropertyChanged(nameof(ButtonText));
            }
        }

        private Color _buttonColor;
        public Color ButtonColor
        {
            get => _buttonColor;
            set
            {
                if (_buttonColor == value)
                    return;
                _buttonColor = value;
                RaisePropertyChanged(nameof(ButtonColor));
            }
        }

        private Color _buttonTextColor;
        public Color ButtonTextColor
        {
            get => _buttonTextColor;
            set
            {
                if (_buttonTextColor == value)
                    return;
                _buttonTextColor = value;
                RaisePropertyChanged(nameof(ButtonTextColor));
            }
        }

        public FreebiesDetailsPageModel()
        {
            // Wraps the async handler so the button binding gets an ICommand; the handler's own
            // awaits decide when the alert or navigation happens.
            SelectBookCommand = new Command(async () => await SelectBookAsync());
        }

        public override void Init(object transaction)
        {
            // Any other argument, including null, leaves Transaction and SelectedFreebie at their
            // initial values.
            if (transaction != null && transaction is TransactionViewModel)
            {
                Transaction = transaction as TransactionViewModel;
                SelectedFreebie = Transaction.SelectedFreebiesProduct;
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Runs on every appearance, so the button reflects the transaction's current contents
            // rather than its state at Init.
            CheckFreebieIsSelected();
        }

        private void CheckFreebieIsSelected()
        {
            // Membership is tested with == against SelectedFreebie, which is the item the list
            // page stored on the transaction before pushing this page.
            if (Transaction.CheckOutFreebiesProducts.Any(x => x == SelectedFreebie))
            {
                // This is the only place in this class that sets IsSelected, and its value decides
                // which branch SelectBookAsync takes.
                IsSelected = true;
                SetSelectButtonStyle(true);
            }
            else
            {
                SetSelectButtonStyle(false);
            }
        }

        private void SetSelectButtonStyle(bool isSelected)
        {
            // A selected freebie gets an outlined look, with a transparent background and the app
            // button color moved to the text; an unselected one uses the filled style.
            if (isSelected)
            {
                ButtonText = "Unselect";
                ButtonColor = Color.Transparent;
                ButtonTextColor = Utils.GetMyButtonColor();
            }
            else
            {
                ButtonText = "Select";
                ButtonColor = Utils.GetMyButtonColor();
                ButtonTextColor = Utils.GetMyButtonTextColor();
            }
        }

        async System.Threading.Tasks.Task SelectBookAsync()
        {
            // The branch follows IsSelected as computed on appearance, not a fresh check of the
            // list.
            if (IsSelected) //unselect
            {
                Transaction.CheckOutFreebiesProducts.Remove(SelectedFreebie);
                SetSelectButtonStyle(true);
            }
            else //select
            {
                // Adding is refused once the list already holds RequiredQuantity items, a count
                // the list page copies onto the transaction before navigating here. For example,
                // with RequiredQuantity 2 and two items already chosen, the alert shows and the
                // page stays open; with one chosen, the freebie is added and the page pops.
                if (Transaction.CheckOutFreebiesProducts.Count() >= Transaction.RequiredQuantity)
                {
                    await CurrentPage.DisplayAlert(AppResources.Alert, $"You already select {Transaction.RequiredQuantity} item(s)", "OK");
                    return;
                }
                Transaction.CheckOutFreebiesProducts.Add(SelectedFreebie);
                SetSelectButtonStyle(false);
            }
            // Pops non-modally with animation and passes Transaction as return data, which
            // FreshMvvm delivers to the previous page model's ReverseInit so the list page can
            // refresh its count.
            await CoreMethods.PopPageModel(Transaction, false, true);
        }
    }
}
