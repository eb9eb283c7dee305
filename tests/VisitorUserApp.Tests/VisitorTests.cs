/*
 * Drives the building-type screens end to end against the test server that TestApp starts. Each
 * test signs in through the app, puts a screen's page model on screen with Show, and then acts as
 * a user would: it runs the page model's commands, taps radio buttons and clicks buttons inside
 * the popups. Answers to dialogs are queued with Answer before the command that asks. Results are
 * checked on screen through the messages the platform records (Said), and on the server by reading
 * visits, events and notifications back over its routes. Every wait goes through Until, because
 * the commands do their work in the background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FormsHost;
using FreshMvvm;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.PageModel;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.PageModel.Auth;
using VisitorUserApp.PageModel.Booking;
using VisitorUserApp.PageModel.Event;
using VisitorUserApp.PageModel.Host;
using VisitorUserApp.PageModel.Notice;
using VisitorUserApp.ViewModel.Appointment;
using Xamarin.Forms;
using Xunit;
using static VisitorUserApp.Tests.TestApp;

namespace VisitorUserApp.Tests
{
    /// <summary>
    /// The building-type screens (visits with a host, events, the host's requests). The Retail root
    /// never opens them, so each test puts the screen's page model on screen after the start.
    /// </summary>
    public class VisitorTests
    {
        /// <summary>
        /// The users' identifiers on the server: Alice and Bob are visitors, and Aina is the host
        /// whose sub is sent when a decline is made straight on the server.
        /// </summary>
        const string AliceSub = "0b6f6a2e-1111-4c1e-9a11-000000000001";
        const string BobSub = "0b6f6a2e-2222-4c1e-9a11-000000000002";
        const string AinaSub = "0b6f6a2e-3333-4c1e-9a11-000000000003";

        [Fact]
        public void RequestEditAndCancelAVisitWithAHost()
        {
            // Cleared before signing in, so the first send below is the one that opens the health
            // declaration.
            NoHealthDeclarationYet();
            SignInAs("alice@example.com", "Alice#2026");
            // The visit form opens only once a profile photo exists (see the form-checks test), so
            // the selfie comes first.
            TakeSelfie();
            var day = DateTime.Today.AddDays(3);

            // The first request asks the health declaration; answering No three times sends it.
            var form = OpenVisitForm();
            FillVisit(form, "Meeting", "Demo Central", "Aina", day, 10, 12, "Contract signing");
            // The partial name "Aina" resolved to the host with id 1; the server later stores her
            // full name, Aina Rahman.
            Assert.Equal("1", form.SelectedHostId);
            form.SendApprovalCommand.Execute(null);
            DeclareHealthy();
            // After Ok, waiting for the Retail home lets the form's navigation finish before the
            // next Show replaces the main page.
            Click(Popup<SendApprovalPopUpPage>(), "Ok");
            WaitFor<RetailHomePageModel>();

            // Within 7 days of the declaration the second request is sent at once.
            form = OpenVisitForm();
            FillVisit(form, "Delivery", "Demo Central", "Ben", day.AddDays(1), 9, 10, null);
            form.SendApprovalCommand.Execute(null);
            Click(Popup<SendApprovalPopUpPage>(), "Ok");
            // Visits reads the server, not the app, so both requests are checked as stored; the
            // list's order is not relied on, hence Single by reason.
            var visits = Visits();
            Assert.Equal(2, visits.Count);
            var first = visits.Single(v => v.VisitReason == "Meeting");
            var second = visits.Single(v => v.VisitReason == "Delivery");
            Assert.Equal(("Aina Rahman", "Demo Central", "Contract signing", VisitStatus.Pending), (first.Hostname, first.CompanyName, first.Remarks, first.Status));
            // Both sides go to UTC so that instants are compared: day.AddHours(10) is 10:00 local
            // time on the chosen day, whatever kind the server's value comes back with.
            Assert.Equal(day.AddHours(10).ToUniversalTime(), first.DateTimeFrom.ToUniversalTime());

            // Edit the first from the home page's list: a new end time and remark.
            var home = Show<HomePageModel>();
            // The home page loads its appointments in the background; Appointments can be null
            // until then, hence the null-safe count.
            Until(() => home.Appointments?.Count == 2);
            // The command takes the visit's id, not the visit.
            home.GoAppointmentDetailsCommand.Execute(first.Id);
            var edit = WaitFor<EditAppointmentPageModel>();
            // The edit page shows the stored end time, 12:00, which is the toHour given to
            // FillVisit.
            Assert.Equal(("Edit Appointment", "Aina Rahman", new TimeSpan(12, 0, 0)), (edit.Title, edit.HostName, edit.ToTime));
            edit.ToTime = new TimeSpan(13, 0, 0);
            edit.Remark = "Contract signing and lunch";
            edit.EditCommand.Execute(null);
            Click(Popup<UpdateApprovalPopUpPage>(), "Ok");
            // Read back by id after Ok; the new end, 13:00 local, is then checked as an instant.
            first = Visits().Single(v => v.Id == first.Id);
            Assert.Equal("Contract signing and lunch", first.Remarks);
            Assert.Equal(day.AddHours(13).ToUniversalTime(), first.DateTimeTo.ToUniversalTime());

            // Cancel the second from its booking page.
            var booking = Show<AppointmentBookingPageModel>(new AppointmentViewModel { AppointmentId = second.Id, AppointmentStatus = VisitStatus.Pending });
            Assert.True(booking.IsPendingVisit);
            booking.CancelBookingCommand.Execute(null);
            Click(Popup<CancellationPopUpPage>(), "Yes");
            WaitFor<RetailHomePageModel>();
            // The status changes on the server after the popup closes, so it is polled rather than
            // read once.
            Until(() => Visits().Single(v => v.Id == second.Id).Status == VisitStatus.Cancelled);
        }

        [Fact]
        public void BrowseRegisterForAndCancelAnEvent()
        {
            SignInAs("alice@example.com", "Alice#2026");
            TakeSelfie();

            // Both events are listed, soonest first; the search narrows them by name.
            var search = OpenEventSearch();
            Assert.Equal(new[] { "Rooftop Yoga", "Coffee Tasting Evening" }, search.EventDataSource.Select(e => e.Name));
            // The search ignores case: "YOGA" matches Rooftop Yoga.
            search.SearchEventCommand.Execute("YOGA");
            var yoga = Assert.Single(search.EventDataSource);
            // An event the user has not registered for has IsUnRegEvent set and IsRegEvent
            // cleared; after registration the pair flips, as checked further down.
            Assert.Equal((true, false), (yoga.IsUnRegEvent, yoga.IsRegEvent));

            search.GoEventDetailsCommand.Execute(yoga.EventId);
            var details = WaitFor<EventDetailsPageModel>();
            // The capacity status stays hidden while a place is left; the class has one place, so
            // it shows only after Alice takes it.
            Assert.False(details.Event.ShowCapacityStatus);
            details.RegisterEventCommand.Execute(null);
            Click(Popup<RegisterEventPopUpPage>(), "Yes");
            // Each popup's Yes ends on the Retail home; waiting for it lets that navigation finish
            // before the server is polled and the next screen is shown.
            WaitFor<RetailHomePageModel>();
            // MyEvents asks the server directly, so this confirms the registration was stored, not
            // only shown.
            Until(() => MyEvents().Any(e => e.EventId == yoga.EventId));

            // The Building Home lists it once, under Events.
            var home = Show<HomePageModel>();
            // HomeDatas is filled in the background, so the wait is for the Events group to appear
            // at all.
            Until(() => home.HomeDatas?.Any(g => g.Name == "Events") == true);
            Assert.Equal(yoga.EventId, home.HomeDatas.Single(g => g.Name == "Events").Single().Id);

            // Listed again it is registered and, with its one place taken, full.
            search = OpenEventSearch();
            yoga = search.EventDataSource.Single(e => e.Name == "Rooftop Yoga");
            Assert.Equal((false, true), (yoga.IsUnRegEvent, yoga.IsRegEvent));
            search.GoEventDetailsCommand.Execute(yoga.EventId);
            details = WaitFor<EventDetailsPageModel>();
            Assert.True(details.Event.ShowCapacityStatus);
            details.UnRegisterEventCommand.Execute(null);
            Click(Popup<UnRegisterEventPopUpPage>(), "Yes");
            WaitFor<RetailHomePageModel>();
            Until(() => MyEvents().Count == 0);

            // From the tasting notice on the Building Home, a double tap registers once, then cancels once.
            var notice = OpenEventNotice();
            // IsUnregister is set once the notice has loaded its registration state and offers
            // Register.
            Until(() => notice.IsUnregister);
            notice.RegisterEventCommand.Execute(null);
            notice.RegisterEventCommand.Execute(null);
            // The command leaves the notice for the home page; PressEnabled comes back only when
            // its own work is done, so the next open waits for it.
            WaitFor<HomePageModel>();
            Until(() => notice.PressEnabled);
            notice = OpenEventNotice();
            Until(() => notice.IsRegister);
            notice.UnRegisterEventCommand.Execute(null);
            notice.UnRegisterEventCommand.Execute(null);
            WaitFor<HomePageModel>();
            Until(() => notice.PressEnabled);
            // FormsPlatform.Shown keeps every message of this launch, each with the dialog's title
            // before the colon; filtering on "Regist" and "ancel" leaves exactly one message per
            // action, so neither double tap acted twice.
            Assert.Equal(new[] { ": Registered Successfully", ": Event booking is cancelled" },
                FormsPlatform.Shown.Where(s => s.Contains("Regist") || s.Contains("ancel")));
            Assert.Empty(MyEvents());

            // Opens the tasting event's notice (event 1) from a fresh Building Home each time, so
            // its registration state is loaded anew.
            static NoticeDetailsPageModel OpenEventNotice()
            {
                var home = Show<HomePageModel>();
                // The notices load in the background; the wait is for event 1's notice to be among
                // them.
                Until(() => home.Notices.Any(n => n.EventId == 1));
                home.GoNoticeDetailsPageCommand.Execute(home.Notices.Single(n => n.EventId == 1));
                return WaitFor<NoticeDetailsPageModel>();
            }
        }

        [Fact]
        public void HostSeesRequestsAndDeclinesOneWithAReason()
        {
            // Aina is the host; the requests she will see are sent for Alice and Bob straight to
            // the server, so no visitor's app is needed.
            SignInAs("aina@demo-salon.example", "Staff#2026");
            var day = DateTime.Today.AddDays(2);
            RequestVisitWithAina(AliceSub, "Interview", day.AddHours(10));
            RequestVisitWithAina(BobSub, "Maintenance", day.AddHours(14));

            var host = Show<HostMainPageModel>();
            Until(() => host.AppointmentRequests.Count == 2);
            // The host's page shows the count in brackets.
            Assert.Equal("(2)", host.AppointmentRequestCount);
            var detail = OpenRequest(host, "Bob Ng");
            // Bob's request starts at 14:00 and lasts one hour, so the range reads 2:00 PM - 3:00
            // PM; the date is written as dd MMM yyyy.
            Assert.Equal(("Maintenance", $"{day:dd MMM yyyy}", "2:00 PM - 3:00 PM"), (detail.SelectedAppointmentRequest.VisitReason, detail.SelectedAppointmentRequest.DateFromTo, detail.SelectedAppointmentRequest.TimeFromTo));

            // The second reason is the host's own words.
            TapRadio(Shown.FindByName<RadioButtonGroupView>("radioGroup"), 1);
            // Picking the second reason makes the free-text field available, and its text is what
            // gets sent.
            Assert.True(detail.OtherReasonAvailability);
            detail.OtherReason = "Out of office that day";
            // True is queued before the command as the answer to its confirmation dialog.
            Answer(true);
            detail.ConfirmCancelCommand.Execute(null);
            Until(() => Said("Success: Appointment decline"));

            // Back on the list only Alice's request waits; Bob's visit is declined with the reason.
            Until(() => PageModel<HostMainPageModel>()?.AppointmentRequests.Count == 1);
            Assert.Equal("Interview", host.AppointmentRequests.Single().VisitReason);
            Assert.Equal(VisitStatus.Rejected, Visits(BobSub).Single().Status);
            // Bob's notification carries the host's own words as its message.
            Assert.Contains(Server<List<NotificationDTO>>("api/v1/user/GetNotifications", new { Sub = BobSub }), n => n.Message == "Out of office that day");
        }

        [Fact]
        public void TheVisitFormRejectsAMissingReasonHostOrCompanyAndDatesOutOfOrder()
        {
            // Cleared so that the valid send further down meets the health declaration.
            NoHealthDeclarationYet();
            SignInAs("alice@example.com", "Alice#2026");

            // From the Building Home's "no appointment" card to the appointment tab; without the
            // profile photo the visit form does not open.
            var tabs = new FreshTabbedNavigationContainer(App.MAIN_CONTAINER_NAME);
            tabs.AddTab<HomePageModel>("Home", null);
            tabs.AddTab<BookingListPageModel>("Appointment", null);
            Application.Current.MainPage = tabs;
            // The card shows only when the user has no appointments, which holds here as nothing
            // was requested.
            Until(() => WaitFor<HomePageModel>().AppointmentEmptyViewVisibility);
            TapOn("Book an appointment now");
            var list = WaitFor<BookingListPageModel>();
            list.CreateAppointmentCommand.Execute(null);
            Until(() => Said("Please update profile photo first. This is for facial recognition door access purpose."));
            // The refused form leaves the booking list as the shown page.
            Assert.Same(list, PageModel<BookingListPageModel>());

            TakeSelfie();
            var form = OpenVisitForm();
            // Sends the form as it stands and waits for the alert about the first field still
            // wrong; the checks meet the fields in the order the calls below fill them.
            void Rejects(string message)
            {
                form.SendApprovalCommand.Execute(null);
                Until(() => Said("Alert: " + message));
            }
            Rejects("Please fill your visit reason");
            // The reason choice appears as an action sheet, which takes this queued answer.
            Answer("Interview");
            form.SelectVisitReasonCommand.Execute(null);
            Rejects("Please fill in who you are visiting");
            // A host name alone is not enough; the company is checked next.
            form.HostName = "Zed";
            Rejects("Please fill in which company you are visiting");
            Answer("Demo Riverside");
            form.SelectCompanyCommand.Execute(null);
            Until(() => form.CompanyName == "Demo Riverside");
            // FindHostAsync is awaited directly, so its alert is already recorded when Said is
            // checked, without Until.
            form.FindHostAsync().Wait();
            Assert.True(Said("Alert: Zed Not Found In Demo Riverside"));
            // A host that is not found leaves the warning icon and no selected host id.
            Assert.Equal(("ic_warning_red", ""), (form.HostTailIcon, form.SelectedHostId));

            // Dates out of order: from is the day after tomorrow, to is tomorrow.
            form.FromDate = DateTime.Today.AddDays(2);
            form.ToDate = DateTime.Today.AddDays(1);
            Rejects("Date to must be later than date from");
            // Same day and same time: a visit of zero length gets a message of its own.
            form.ToDate = form.FromDate;
            form.ToTime = form.FromTime;
            Rejects("Date to must be difference than date from");
            // None of the refused sends reached the health declaration: the form's checks come
            // before it.
            Assert.Empty(PopupNavigation.Instance.PopupStack.OfType<HealthDeclarationPopUpPage>());

            // A Yes in the health declaration closes it and sends nothing.
            form.ToTime = form.FromTime.Add(TimeSpan.FromHours(1));
            form.SendApprovalCommand.Execute(null);
            var health = Popup<HealthDeclarationPopUpPage>();
            // Index 0 is Yes to the first question.
            TapRadio(health.FindByName<RadioButtonGroupView>("FirstRadioGroup"), 0);
            Click(health.FindByName<StackLayout>("FirstPageLayout"), "Next");
            Until(() => !PopupNavigation.Instance.PopupStack.Contains(health));
            // A declaration answered Yes saves no date, so the next send would ask again.
            Assert.Null(AppSettings.Instance.LastHealthPromptDateTime);
            // Nothing was sent: Alice still has no visits on the server.
            Assert.Empty(Visits());
        }

        [Fact]
        public void AVisitTheHostDeclinedMeanwhileCanNoLongerBeEditedOrCancelled()
        {
            SignInAs("alice@example.com", "Alice#2026");
            RequestVisitWithAina(AliceSub, "Meeting", DateTime.Today.AddDays(2).AddHours(10));
            var home = Show<HomePageModel>();
            Until(() => home.Appointments?.Count == 1);
            var visit = home.Appointments.Single();
            home.GoAppointmentDetailsCommand.Execute(visit.Id);
            var edit = WaitFor<EditAppointmentPageModel>();
            // The update button shows while the visit is still pending.
            Assert.True(edit.UpdateButtonVisibility);

            // The host declines straight on the server while the edit page still shows the visit
            // as editable.
            Assert.True(Server<bool>("api/v1/visit/HostDeclineRequest", new DeclineVisitDTO { VisitId = visit.Id.ToString(), HostSub = AinaSub, DeclineReason = "Not Available" }));
            edit.Remark = "Running late";
            edit.EditCommand.Execute(null);
            // Waiting for PressEnabled too makes sure the edit command has finished before the
            // cancel runs.
            Until(() => Said("Alert: Fail to update visit") && edit.PressEnabled);
            edit.CancelCommand.Execute(null);
            // The cancel meets the same failure and shows the same alert, so the count reaches
            // two.
            Until(() => FormsPlatform.Shown.Count(s => s == "Alert: Fail to update visit") == 2);
            // Neither failed command opened the update popup.
            Assert.Empty(PopupNavigation.Instance.PopupStack.OfType<UpdateApprovalPopUpPage>());
            visit = Visits().Single();
            // The visit stays as the host left it: rejected, with no remark from Alice.
            Assert.Equal((VisitStatus.Rejected, null), (visit.Status, visit.Remarks));
        }

        [Fact]
        public void TheHostsDeclineAsksFirstSendsTheFixedReasonAndFailsOnAVisitCancelledMeanwhile()
        {
            SignInAs("aina@demo-salon.example", "Staff#2026");
            RequestVisitWithAina(AliceSub, "Interview", DateTime.Today.AddDays(2).AddHours(10));
            RequestVisitWithAina(BobSub, "Maintenance", DateTime.Today.AddDays(2).AddHours(14));
            var host = Show<HostMainPageModel>();
            Until(() => host.AppointmentRequests.Count == 2);
            var detail = OpenRequest(host, "Bob Ng");

            // The first reason is the fixed one. Not confirmed, nothing is sent; confirmed, it is.
            TapRadio(Shown.FindByName<RadioButtonGroupView>("radioGroup"), 0);
            // False is queued as the answer to the confirmation, so the host says no.
            Answer(false);
            detail.ConfirmCancelCommand.Execute(null);
            Until(() => Said("Alert: Are you sure to cancel this appointment?"));
            // The refused confirmation left Bob's visit pending.
            Assert.Equal(VisitStatus.Pending, Visits(BobSub).Single().Status);
            Answer(true);
            detail.ConfirmCancelCommand.Execute(null);
            Until(() => Said("Success: Appointment decline"));
            Assert.Contains(Server<List<NotificationDTO>>("api/v1/user/GetNotifications", new { Sub = BobSub }), n => n.Message == "Not Available");

            // Alice cancels before the host confirms: the decline fails and the host stays on the request.
            Until(() => PageModel<HostMainPageModel>()?.AppointmentRequests.Count == 1);
            detail = OpenRequest(host, "Alice Lim");
            // Alice cancels on the server while the host's detail page still shows her request.
            Assert.True(Server<bool>("api/v1/visit/CancelVisit", new VisitCancelDTO { VisitId = detail.SelectedAppointmentRequest.Id, UserSub = AliceSub }));
            Answer(true);
            detail.ConfirmCancelCommand.Execute(null);
            Until(() => Said("Failed: Something went wrong.Please try again later."));
            // After the failed decline the detail page stays shown; the host is not sent back to
            // the list.
            Assert.Same(detail, PageModel<HostAppointmentDetailPageModel>());
            // Visits reads Alice's visits: hers is cancelled, not rejected.
            Assert.Equal(VisitStatus.Cancelled, Visits().Single().Status);
        }

        [Fact]
        public void ARegistrationTheServerNoLongerTakesShowsItsMessage()
        {
            SignInAs("alice@example.com", "Alice#2026");
            TakeSelfie();
            // Alice is registered for event 1, the tasting, straight on the server, so its details
            // page below shows her as registered.
            Assert.True(Server<bool>("api/v1/event/RegisterEvent", new RegisterEventDTO { EventId = 1, UserSub = AliceSub }));
            var search = OpenEventSearch();
            // Event 2 is the yoga class, whose single place Bob takes next.
            search.GoEventDetailsCommand.Execute(2);
            var details = WaitFor<EventDetailsPageModel>();

            // Bob takes the one place of the yoga class first.
            Assert.True(Server<bool>("api/v1/event/RegisterEvent", new RegisterEventDTO { EventId = 2, UserSub = BobSub }));
            details.RegisterEventCommand.Execute(null);
            Click(Popup<RegisterEventPopUpPage>(), "Yes");
            // The page still offered registration; the server refuses because the class is full,
            // and the app shows its alert.
            Until(() => Said("Alert: Fail to register event"));

            // Alice's tasting registration is cancelled elsewhere before she cancels it here.
            search = OpenEventSearch();
            search.GoEventDetailsCommand.Execute(1);
            details = WaitFor<EventDetailsPageModel>();
            Assert.True(details.Event.IsRegEvent);
            // Cancelled on the server after the page loaded her as registered.
            Assert.True(Server<bool>("api/v1/event/CancelEvent", new RegisterEventDTO { EventId = 1, UserSub = AliceSub }));
            details.UnRegisterEventCommand.Execute(null);
            Click(Popup<UnRegisterEventPopUpPage>(), "Yes");
            Until(() => Said("Alert: Fail to cancel event"));
            Assert.Empty(MyEvents());
        }

        [Fact]
        public void AnEditFromTheBookingPageSendsTheNewTimesThroughTheHealthDeclaration()
        {
            NoHealthDeclarationYet();
            SignInAs("alice@example.com", "Alice#2026");
            var day = DateTime.Today.AddDays(4);
            // The visit is made straight on the server, from 10:00 to 11:00 local time.
            RequestVisitWithAina(AliceSub, "Meeting", day.AddHours(10));
            var visit = Visits().Single();

            // The booking page gets the visit as a list would describe it, with its times turned
            // back to local time.
            var booking = Show<AppointmentBookingPageModel>(new AppointmentViewModel
            {
                AppointmentId = visit.Id,
                AppointmentStatus = visit.Status,
                AppointmentReason = visit.VisitReason,
                PersonToVisit = visit.Hostname,
                CompanyVisit = visit.CompanyName,
                AppointmentFromDateTime = visit.DateTimeFrom.ToLocalTime(),
                AppointmentToDateTime = visit.DateTimeTo.ToLocalTime(),
                AppointmentFromTimeSpan = visit.DateTimeFrom.ToLocalTime().TimeOfDay,
                AppointmentToTimeSpan = visit.DateTimeTo.ToLocalTime().TimeOfDay
            });
            booking.EditAppointmentCommand.Execute(null);
            var form = WaitFor<CreateAppointmentPageModel>();
            // The form reopens for editing with the stored host and an end of 11:00, one hour
            // after the 10:00 start.
            Assert.Equal(("Requests in Progress", "Aina Rahman", new TimeSpan(11, 0, 0)), (form.Title, form.HostName, form.ToTime));
            form.ToTime = new TimeSpan(12, 30, 0);
            form.Remark = "Two more colleagues";
            // With no declaration on record, the edit also goes through the health declaration and
            // ends with the update popup rather than the request one.
            form.SendApprovalCommand.Execute(null);
            DeclareHealthy();
            Click(Popup<UpdateApprovalPopUpPage>(), "Ok");
            visit = Visits().Single();
            Assert.Equal(("Meeting", "Two more colleagues"), (visit.VisitReason, visit.Remarks));
            // The start stays at 10:00; the end moves to 12:30, which is day.AddHours(12.5).
            Assert.Equal((day.AddHours(10).ToUniversalTime(), day.AddHours(12.5).ToUniversalTime()), (visit.DateTimeFrom.ToUniversalTime(), visit.DateTimeTo.ToUniversalTime()));
        }

        // ------------------------------------------------------------------ helpers

        /// <summary>
        /// Signs in and waits until the tabs are on screen: the sign-in sets the main page from a
        /// background task, and setting it again before that is done would race with it.
        /// </summary>
        static void SignInAs(string email, string password)
        {
            SignIn(email, password);
            WaitFor<RetailHomePageModel>();
        }

        /// <summary>The profile photo, taken through the profile's edit page.</summary>
        static void TakeSelfie()
        {
            // Show replaces the main page, so the profile opens on its own; its User loads in the
            // background.
            var profile = Show<MyProfilePageModel>();
            Until(() => profile.User != null);
            profile.EditProfileCommand.Execute(null);
            var edit = WaitFor<EditProfilePageModel>();
            // WithPhoto makes the camera answer with a new file while the command runs; the update
            // command then saves it.
            WithPhoto(() => edit.OpenCameraCommand.Execute(null));
            edit.UpdateProfileCommand.Execute(null);
            // IsBack(profile) waits for the edit page to return to the profile, so the next Show
            // does not race that navigation.
            Until(() => Said("Profile updated successfully") && IsBack(profile));
        }

        /// <summary>Shows a page model's page as the application's page, in a navigation of its own.</summary>
        static T Show<T>(object data = null) where T : FreshBasePageModel
        {
            // FreshMvvm hands the data to the page model's Init, as it does for a page that is
            // pushed.
            var page = FreshPageModelResolver.ResolvePageModel<T>(data);
            // Each call starts a new navigation stack under the main container name, dropping
            // whatever page was shown.
            Application.Current.MainPage = new FreshNavigationContainer(page, App.MAIN_CONTAINER_NAME);
            return WaitFor<T>();
        }

        static CreateAppointmentPageModel OpenVisitForm()
        {
            // The form is opened as the user opens it, from the booking list's create command.
            Show<BookingListPageModel>().CreateAppointmentCommand.Execute(null);
            var form = WaitFor<CreateAppointmentPageModel>();
            // The reasons, the companies and the user load in the background; filling the form
            // before then would pick from empty lists.
            Until(() => form.VisitReasons.Count > 0 && form.BranchNameList.Count > 0 && form.User != null);
            return form;
        }

        static SearchEventPageModel OpenEventSearch()
        {
            Show<BookingListPageModel>().GoSearchEventPageCommand.Execute(null);
            var search = WaitFor<SearchEventPageModel>();
            // The events load in the background; the list is empty until they arrive.
            Until(() => search.EventDataSource.Count > 0);
            return search;
        }

        static void FillVisit(CreateAppointmentPageModel form, string reason, string company, string host, DateTime day, int fromHour, int toHour, string remark)
        {
            // Each answer is queued right before the command whose dialog takes it.
            Answer(reason);
            form.SelectVisitReasonCommand.Execute(null);
            Answer(company);
            form.SelectCompanyCommand.Execute(null);
            // The choices are set after their dialogs answer; waiting keeps the host lookup from
            // running before the company is chosen.
            Until(() => form.VisitReason == reason && form.CompanyName == company);
            form.HostName = host;
            // The host is looked up in the chosen company, where a partial name such as "Aina" is
            // enough.
            form.FindHostAsync().Wait();
            form.FromDate = day;
            form.ToDate = day;
            // Whole hours: a fromHour of 10 gives 10:00.
            form.FromTime = TimeSpan.FromHours(fromHour);
            form.ToTime = TimeSpan.FromHours(toHour);
            form.Remark = remark;
        }

        /// <summary>A visitor's request to visit Aina (staff 1), as the visit form sends it.</summary>
        static void RequestVisitWithAina(string sub, string reason, DateTime from)
        {
            // The times go to the server in UTC, and the visit always lasts one hour.
            var visit = new VisitAppointmentDTO { VisitReason = reason, Hostname = "Aina Rahman", CompanyName = "Demo Central", DateTimeFrom = from.ToUniversalTime(), DateTimeTo = from.AddHours(1).ToUniversalTime() };
            // The route answers true when the request is stored; any other answer fails the test
            // here.
            Assert.True(Server<bool>("api/v1/visit/RequestNewVisit", new AddVisitorDTO { UserSub = sub, CompanyId = "12", StaffId = "1", Visit = visit }));
        }

        /// <summary>
        /// The settings are one static instance, which the sign-in saves: a phone starting afresh
        /// has no declaration yet.
        /// </summary>
        static void NoHealthDeclarationYet()
        {
            AppSettings.Instance.LastHealthPromptDateTime = null;
        }

        /// <summary>Answers No to the three health questions.</summary>
        static void DeclareHealthy()
        {
            var health = Popup<HealthDeclarationPopUpPage>();
            // Each page of the declaration has its own radio group and layout; the last page's
            // button reads Done instead of Next, so either text is accepted.
            foreach (var (group, layout) in new[] { ("FirstRadioGroup", "FirstPageLayout"), ("SecondRadioGroup", "SecondPageLayout"), ("ThirdRadioGroup", "ThirdPageLayout") })
            {
                // Index 1 is No.
                TapRadio(health.FindByName<RadioButtonGroupView>(group), 1);
                Click(health.FindByName<StackLayout>(layout), "Next", "Done");
            }
        }

        /// <summary>Taps the visitor's request in the host's list: the list's selection runs the command.</summary>
        static HostAppointmentDetailPageModel OpenRequest(HostMainPageModel host, string visitor)
        {
            // Setting the selection is what a tap on the list does; the page model answers it by
            // opening the detail page.
            host.SelectedAppointmentRequest = host.AppointmentRequests.Single(r => r.VisitorName == visitor);
            return WaitFor<HostAppointmentDetailPageModel>();
        }

        static T Popup<T>() where T : PopupPage
        {
            // Waits until the popup on top of the stack is of the requested type.
            Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is T);
            return (T)PopupNavigation.Instance.PopupStack.Last();
        }

        /// <summary>Taps the first button under the element whose text is one of the given.</summary>
        static void Click(Element root, params string[] texts)
        {
            // First throws when no button under the element has one of the texts.
            var button = Descendants(root).OfType<Button>().First(b => texts.Contains(b.Text));
            ((IButtonController)button).SendClicked();
        }

        /// <summary>Taps the group's radio button at the index (the second is "No" / the host's own reason).</summary>
        static void TapRadio(RadioButtonGroupView group, int index)
        {
            // Only InputKit radio buttons are counted, so other views in the group do not shift
            // the index.
            var radio = group.Children.OfType<Plugin.InputKit.Shared.Controls.RadioButton>().ElementAt(index);
            // The tap gesture's command is what a real tap runs; Single expects exactly one.
            radio.GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command.Execute(null);
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            // Depth first: each child comes before its own children.
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>The server's list of Alice's visits (cancelled ones included), as the home page reads it.</summary>
        static List<VisitAppointmentDTO> Visits(string sub = AliceSub)
        {
            // The same route gives the home page its appointments and events; only the visits are
            // kept here.
            return Server<BookingListDTO>("api/v1/door/GetAppointmentAndEventList", new { Sub = sub }).VisitAppointments;
        }

        /// <summary>The events the server holds Alice registered for.</summary>
        static List<EventDTO> MyEvents() => Server<List<EventDTO>>("api/v1/event/GetMyEvents?UserSub=" + AliceSub);
    }
}
