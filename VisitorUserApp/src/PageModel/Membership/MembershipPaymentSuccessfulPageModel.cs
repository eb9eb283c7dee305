/*
 * Shows the result of a membership payment and opens the freebie picker. Init stores the purchased
 * MembershipViewModel, and each appearance removes the VIP benefits page from the navigation
 * stacks so that going back skips it. The claim command pushes the freebie list with that
 * membership, so the list can read how many freebies to pick.
 */
using System;
using System.Linq;
using System.Windows.Input;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Page.Membership;
using VisitorUserApp.ViewModel.Membership;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Membership
{
    public class MembershipPaymentSuccessfulPageModel : BasePageModel
    {
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        private ICommand _claimFreebiesCommand;
        public ICommand ClaimFreebiesCommand
        {
            get => _claimFreebiesCommand;
            set
            {
                if (Equals(_claimFreebiesCommand, value))
                    return;
                _claimFreebiesCommand = value;
                RaisePropertyChanged(nameof(ClaimFreebiesCommand));
            }
        }

        /// <summary>
        /// Passed on unchanged to FreebiesListPageModel, whose Init reads its Quantity.
        /// </summary>
        private MembershipViewModel _membership;
        public MembershipViewModel Membership
        {
            get => _membership;
            set
            {
                if (Equals(_membership, value))
                    return;
                _membership = value;
                RaisePropertyChanged(nameof(Membership));
            }
        }

        public MembershipPaymentSuccessfulPageModel(ISecurityTokenDataStore securityTokenDataStore)
        {
            _securityTokenDataStore = securityTokenDataStore;
            ClaimFreebiesCommand = new Command(async () => await ClaimFreebiesAsync());
        }

        public override void Init(object membership)
        {
            if (membership != null && membership is MembershipViewModel)
            {
                Membership = membership as MembershipViewModel;
            }
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // The first page of this stack is used to reach its navigation; the benefits page is
            // removed from that stack and then from this page's own stack.
            var navigationStack = CurrentPage.Navigation.NavigationStack;
            var navigation = CurrentPage.Navigation;
            var firstPage = navigationStack.FirstOrDefault();
            var firstNavigation = firstPage.Navigation;

            // Only the first VIPBenefitsPage found is removed in each stack, and the Any check
            // keeps RemovePage from receiving null.
            if (firstNavigation.NavigationStack.Any(x => x is VIPBenefitsPage))
            {
                firstNavigation.RemovePage(firstNavigation.NavigationStack.FirstOrDefault(x => x is VIPBenefitsPage));
            }

            if (navigationStack.Any(x => x is VIPBenefitsPage))
            {
                navigation.RemovePage(navigationStack.FirstOrDefault(x => x is VIPBenefitsPage));
            }
        }

        async System.Threading.Tasks.Task ClaimFreebiesAsync()
        {
            // PressEnabled stops repeated taps from pushing more than one freebie list while the
            // first push is in progress, and it is set back once the push completes.
            if (!PressEnabled) return;
            PressEnabled = false;
            await CoreMethods.PushPageModel<FreebiesListPageModel>(Membership);
            PressEnabled = true;
        }
    }
}
