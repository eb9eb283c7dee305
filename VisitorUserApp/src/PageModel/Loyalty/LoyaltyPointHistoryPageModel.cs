/*
 * Loads loyalty point transactions from ILoyaltyService each time the page appears and shows them
 * in date-labelled groups. ViewIsAppearing calls GetTransactionHistory, which copies each
 * transaction DTO into a LoyaltyTransactionViewModel, buckets them by calendar day and publishes
 * the result by replacing TransactionGroup, all while a loading dialog is shown.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions;
using VisitorUserApp.DTO.Loyalty;
using System.Collections.ObjectModel;
using System.Linq;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Loyalty;
using System.Windows.Input;
using Xamarin.Forms;
using Acr.UserDialogs;

namespace VisitorUserApp.PageModel.Loyalty
{
    public class LoyaltyPointHistoryPageModel : BasePageModel
    {
        private readonly ILoyaltyService _loyaltyService;

        /// <summary>
        /// Starts as an empty collection, so bindings have a non-null source before the first load
        /// finishes.
        /// </summary>
        private ObservableCollection<LoyaltyHistoryDateGroup> _transactionGroup = new ObservableCollection<LoyaltyHistoryDateGroup>();
        public ObservableCollection<LoyaltyHistoryDateGroup> TransactionGroup
        {
            get => _transactionGroup;
            set
            {
                // Collections compare by reference here, so assigning a freshly built list always
                // raises the change notification.
                if (object.Equals(TransactionGroup, value))
                    return;
                _transactionGroup = value;
                RaisePropertyChanged(nameof(TransactionGroup));
            }
        }

        public LoyaltyPointHistoryPageModel(ILoyaltyService loyaltyService)
        {
            _loyaltyService = loyaltyService;
        }


        async Task GetTransactionHistory()
        {
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                // Empties the currently bound groups so old history is not shown while the request
                // runs; the filled groups arrive at the end as a new collection.
                TransactionGroup.Clear();
                var transaction = await _loyaltyService.GetTransactionHistory();

                List<LoyaltyTransactionViewModel> viewModels = new List<LoyaltyTransactionViewModel>();

                foreach (LoyaltyTransactionDTO dto in transaction)
                {
                    LoyaltyTransactionViewModel model = new LoyaltyTransactionViewModel();
                    model.Desc = dto.Desc;
                    model.Point = dto.Point;
                    model.Time = dto.CreatedAt;
                    viewModels.Add(model);
                }

                // Groups on Time.Date, which drops the time of day, so a transaction at 09:00 and
                // one at 21:30 on the same day share one group. Groups come out in the order each
                // day first appears in the service result.
                var groupedTransaction = from transactions in viewModels
                                         group transactions by transactions.Time.Date into grouping
                                         select grouping;

                var groupList = groupedTransaction.ToList();
                var list = new ObservableCollection<LoyaltyHistoryDateGroup>();
                foreach (var transaction1 in groupList)
                {
                    // The key is a DateTime, so the heading's month abbreviation follows the
                    // current culture.
                    list.Add(new LoyaltyHistoryDateGroup(transaction1.Key.ToString("dd MMM yyyy"), transaction1.ToList()));
                }

                TransactionGroup = list;
                UserDialogs.Instance.HideLoading();
            }
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await GetTransactionHistory();
        }

    }
}
