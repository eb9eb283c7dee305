/*
 * Shows the company's contact details and opens the phone dialer, the mail client or a WhatsApp
 * link for them. Each appearance fetches company info through ICompanyService and fills six text
 * properties, putting "-" in place of blank values. The three commands read those properties, so
 * they act on whatever the last load left there. Launch failures are caught and dropped, so the
 * user sees no message when a launch fails.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions.Company;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Settings
{
    public class ContactUsPageModel : BasePageModel
    {
        private readonly ICompanyService _companyService;

        private string companyName;
        private string contactNumber;
        private string address;
        private string businessRegistrationNumber;
        private string email;
        private string whatsApp;

        /// <summary>
        /// Ordinal comparison means a change notice is raised only when the characters actually
        /// differ, with case counted as a difference.
        /// </summary>
        public string CompanyName
        {
            get { return companyName; }
            set
            {
                if (string.Equals(companyName, value, StringComparison.Ordinal)) return;
                companyName = value;
                RaisePropertyChanged(nameof(CompanyName));
            }
        }

        public string ContactNumber
        {
            get { return contactNumber; }
            set
            {
                if (string.Equals(contactNumber, value, StringComparison.Ordinal)) return;
                contactNumber = value;
                RaisePropertyChanged(nameof(ContactNumber));
            }
        }

        public string Address
        {
            get { return address; }
            set
            {
                if (string.Equals(address, value, StringComparison.Ordinal)) return;
                address = value;
                RaisePropertyChanged(nameof(Address));
            }
        }

        public string BusinessRegistrationNumber
        {
            get { return businessRegistrationNumber; }
            set
            {
                if (string.Equals(businessRegistrationNumber, value, StringComparison.Ordinal)) return;
                businessRegistrationNumber = value;
                RaisePropertyChanged(nameof(BusinessRegistrationNumber));
            }
        }

        public string Email
        {
            get { return email; }
            set
            {
                if (string.Equals(email, value, StringComparison.Ordinal)) return;
                email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }

        public string WhatsApp
        {
            get { return whatsApp; }
            set
            {
                if (string.Equals(whatsApp, value, StringComparison.Ordinal)) return;
                whatsApp = value;
                RaisePropertyChanged(nameof(WhatsApp));
            }
        }

        private ICommand openWhatsAppCommand;

        public ICommand OpenWhatsAppCommand
        {
            get { return openWhatsAppCommand; }
            set
            {
                if (object.Equals(openWhatsAppCommand, value)) return;
                openWhatsAppCommand = value;
                RaisePropertyChanged(nameof(OpenWhatsAppCommand));
            }
        }

        private ICommand callPhoneCommand;

        public ICommand CallPhoneCommand
        {
            get { return callPhoneCommand; }
            set
            {
                if (object.Equals(callPhoneCommand, value)) return;
                callPhoneCommand = value;
                RaisePropertyChanged(nameof(CallPhoneCommand));
            }
        }

        private ICommand sendEmailCommand;

        public ICommand SendEmailCommand
        {
            get { return sendEmailCommand; }
            set
            {
                if (object.Equals(sendEmailCommand, value)) return;
                sendEmailCommand = value;
                RaisePropertyChanged(nameof(SendEmailCommand));
            }
        }

        /// <summary>
        /// Binds the three launch commands. Company details are loaded later, on appearance, not
        /// here.
        /// </summary>
        public ContactUsPageModel(ICompanyService companyService)
        {
            _companyService = companyService;

            OpenWhatsAppCommand = new Command(async () => await OpenWhatsApp());
            CallPhoneCommand = new Command(async () => await CallPhoneAsync());
            SendEmailCommand = new Command(async () => await SendEmailAsync());
        }

        /// <summary>
        /// Builds a mailto URI from Email. The Uri constructor is inside the try, so a malformed
        /// address is swallowed along with launch errors. Before any load Email is null, which
        /// gives just "mailto:".
        /// </summary>
        private async Task SendEmailAsync()
        {
            try
            {
                await Launcher.OpenAsync(new Uri("mailto:" + Email));
            }
            catch (Exception)
            {
            }
        }

        private async Task CallPhoneAsync()
        {
            try
            {
                // Uses the string overload of OpenAsync. After a load with no phone, the target is
                // "tel:-".
                await Launcher.OpenAsync("tel:" + ContactNumber);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reloads company info on every appearance, so edits made on the server show up the next
        /// time the page is opened.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            await GetCompanyInfo();
        }

        private async Task GetCompanyInfo()
        {
            var companyInfo = await _companyService.GetCompanyInfo();

            // A null result leaves the previous values, or nulls, in place.
            if (companyInfo != null)
            {
                // Blank or whitespace-only fields become "-", so the view never shows an empty
                // value.
                CompanyName = string.IsNullOrWhiteSpace(companyInfo.Name) ? "-" : companyInfo.Name;
                ContactNumber = string.IsNullOrWhiteSpace(companyInfo.Phone) ? "-" : companyInfo.Phone;
                Address = string.IsNullOrWhiteSpace(companyInfo.Address) ? "-" : companyInfo.Address;
                BusinessRegistrationNumber = string.IsNullOrWhiteSpace(companyInfo.BusinessRegistrationNumber) ? "-" : companyInfo.BusinessRegistrationNumber;
                Email = string.IsNullOrWhiteSpace(companyInfo.Email) ? "-" : companyInfo.Email;
                WhatsApp = string.IsNullOrWhiteSpace(companyInfo.WhatsApp) ? "-" : companyInfo.WhatsApp;
            }
        }

        private async Task OpenWhatsApp()
        {
            // The guard only rules out null or empty values, so the "-" placeholder passes it.
            if (!string.IsNullOrEmpty(WhatsApp))
            {
                try
                {
                    var whatAppNo = WhatsApp.Replace(" ", "").Replace("-", "");
                    await Browser.OpenAsync(new Uri("https://wa.me/" + whatAppNo), BrowserLaunchMode.SystemPreferred);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
