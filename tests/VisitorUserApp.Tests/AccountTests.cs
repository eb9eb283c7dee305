using System.Linq;
using VisitorUserApp.PageModel.Auth;
using Xamarin.Forms;
using Xunit;
using static VisitorUserApp.Tests.TestApp;

namespace VisitorUserApp.Tests
{
    public class AccountTests
    {
        [Fact]
        public void SignInKeepsTheSessionAndShowsTheSignedInTabs()
        {
            SignIn("alice@example.com", "Alice#2026");
            var tabs = (TabbedPage)Application.Current.MainPage;
            Assert.Equal(new[] { "Home", "Booking", "Menu", "Notification", "Account" }, tabs.Children.Select(c => c.Title));

            // The same start, reopened, finds the stored user and shows the tabs at once.
            Restart();
            Assert.IsAssignableFrom<TabbedPage>(Application.Current.MainPage);
        }

        [Fact]
        public void SignInRejectsAWrongPasswordAndABadEmail()
        {
            var login = OpenLogin();
            login.Email = "alice@example.com";
            login.Password = "wrong";
            login.LoginCommand.Execute(null);
            Until(() => Said(Resources.Language.AppResources.LoginFail));

            login.Email = "alice.example.com";
            login.LoginCommand.Execute(null);
            Until(() => Said(Resources.Language.AppResources.InvalidEmail));
            Assert.IsNotType<TabbedPage>(Application.Current.MainPage);
        }
    }
}
