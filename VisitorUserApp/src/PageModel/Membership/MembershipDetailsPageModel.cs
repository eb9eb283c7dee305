/*
 * Shows a member's account details. Init takes a MembershipAccountViewModel and derives the start
 * date, the expiry date and a heading line from it, and each appearance reloads the benefit list
 * from the account's membership.
 */
using System;
using System.Collections.Generic;
using VisitorUserApp.ViewModel.Membership;

namespace VisitorUserApp.PageModel.Membership
{
    public class MembershipDetailsPageModel : BasePageModel
    {
        private MembershipAccountViewModel _membershipAccount;
        public MembershipAccountViewModel MembershipAccount
        {
            get => _membershipAccount;
            set
            {
                if (Equals(_membershipAccount, value))
                    return;
                _membershipAccount = value;
                RaisePropertyChanged(nameof(MembershipAccount));
            }
        }

        /// <summary>
        /// Starts empty, but becomes null on appearance if the account or its membership is
        /// missing.
        /// </summary>
        private List<BenefitsViewModel> _memberBenefits = new List<BenefitsViewModel>();
        public List<BenefitsViewModel> MemberBenefits
        {
            get => _memberBenefits;
            set
            {
                if (Equals(MemberBenefits, value))
                    return;
                _memberBenefits = value;
                RaisePropertyChanged(nameof(MemberBenefits));
            }
        }

        private DateTime _memberStartDate;
        public DateTime MemberStartDate
        {
            get => _memberStartDate;
            set
            {
                if (DateTime.Equals(_memberStartDate, value))
                    return;
                _memberStartDate = value;
                RaisePropertyChanged(nameof(MemberStartDate));
            }
        }

        private DateTime _memberExpiredDate;
        public DateTime MemberExpiredDate
        {
            get => _memberExpiredDate;
            set
            {
                if (DateTime.Equals(_memberExpiredDate, value))
                    return;
                _memberExpiredDate = value;
                RaisePropertyChanged(nameof(MemberExpiredDate));
            }
        }

        private string _introText;
        public string IntroText
        {
            get => _introText;
            set
            {
                if (string.Equals(_introText, value, StringComparison.Ordinal))
                    return;
                _introText = value;
                RaisePropertyChanged(nameof(IntroText));
            }
        }

        public MembershipDetailsPageModel()
        {
        }

        public override void Init(object membershipAccount)
        {
            // Any other argument, including null, leaves every property unset, so the heading and
            // dates keep their defaults.
            if (membershipAccount != null && membershipAccount is ViewModel.Membership.MembershipAccountViewModel)
            {
                MembershipAccount = membershipAccount as ViewModel.Membership.MembershipAccountViewModel;
                MemberStartDate = MembershipAccount.JoinDate;
                MemberExpiredDate = MembershipAccount.ExpiringDate;
                // In a custom format the slashes stand for the current culture's date separator,
                // so some devices can show a separator other than a slash.
                string start = MemberStartDate.ToString("dd/MM/yyyy");
                // Builds a heading made of the membership name, the words MEMBER SINCE and the
                // formatted join date, for example "Gold MEMBER SINCE" followed by that date.
                IntroText = MembershipAccount.Membership.Name + " MEMBER SINCE " + start;
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Read on every appearance rather than in Init; the null-conditional chain yields null
            // instead of throwing when no account or membership is set.
            MemberBenefits = MembershipAccount?.Membership?.MemberBenefits;
        }
    }
}
