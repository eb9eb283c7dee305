/*
 * xUnit tests that drive the visitor app's page models end to end, from picking a service and a
 * time slot to confirming, listing, amending and cancelling bookings, and the staff side of
 * approving them. Each test signs in through the shared TestApp helpers, steps through pages with
 * WaitFor and Until, and then checks the server's record through the app's own booking and company
 * services. Bookings by other accounts and staff actions go straight to the HTTP API through Call,
 * so the signed-in session is left as it was. Confirmation page models are collected while a test
 * runs so Dispose can detach them from the messaging center afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.pelnoRix;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.DTO.pelnoRix;
using VisitorUserApp.Enum;
using VisitorUserApp.Page.Appointment;
using VisitorUserApp.Page.Booking;
using VisitorUserApp.Page.Menu;
using VisitorUserApp.Page.RetailAdmin;
using VisitorUserApp.PageModel;
using VisitorUserApp.PageModel.Auth;
using VisitorUserApp.PageModel.Booking;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.PageModel.RetailAdmin;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Menu;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;
using static VisitorUserApp.Tests.TestApp;

namespace VisitorUserApp.Tests
{
    public class BookingTests : IDisposable
    {
        /// <summary>
        /// Every confirmation page model a test reaches through Confirmation is added here, so
        /// Dispose can unsubscribe each one even if the test fails partway.
        /// </summary>
        readonly List<AppointmentConfirmationPageModel> _confirms = new List<AppointmentConfirmationPageModel>();

        /// <summary>
        /// A confirmation page model hears the payment gateway until it is collected; one left from
        /// this test would take the next test's payment answers, so it stops hearing them here.
        /// </summary>
        public void Dispose()
        {
            foreach (var confirm in _confirms)
            {
                // xUnit builds a new instance of the class for each test and calls Dispose after
                // it, so this runs once per test over only that test's confirmations.
                MessagingCenter.Unsubscribe<IiPay88PaymentService, norveVo88CallbackData>(confirm, "PELNORIX");
            }
        }

        /// <summary>
        /// Waits for the confirmation page, records it for Dispose, and returns it only once
        /// ConfirmEnabled is true. Tests run the confirm command only after that.
        /// </summary>
        AppointmentConfirmationPageModel Confirmation()
        {
            var confirm = WaitFor<AppointmentConfirmationPageModel>();
            _confirms.Add(confirm);
            Until(() => confirm.ConfirmEnabled);
            return confirm;
        }

        [Fact]
        public void BookAServiceWithACrewAndAFreeSlot()
        {
            SignIn("alice@example.com", "Alice#2026");
            var product = OpenItem("Haircut");
            product.BookingCommand.Execute(null);

            var crew = WaitFor<SelectServiceCrewPageModel>();
            Until(() => crew.Staffs.Count == 2);
            // The crew list is checked in full and in order, so both an extra crew member and a
            // different sort order fail here.
            Assert.Equal(new[] { "Aina Rahman", "Ben Tan" }, crew.Staffs.Select(s => s.Name));
            crew.SelectedCrew = crew.Staffs.First(s => s.Name == "Ben Tan");
            crew.SelectCrewCommand.Execute(null);

            var date = WaitFor<SelectAppointmentDatePageModel>();
            var slot = PickSlot(date);
            date.SelectedTimeSlot = slot;
            date.SelectTimeslotCommand.Execute(null);

            var confirm = Confirmation();
            // With the PAYMENT module the booking is made, then paid: the gateway answers unpaid and
            // the user gives up paying, which goes back to the service.
            Answer(true);
            confirm.ConfirmAppointmentCommand.Execute(null);
            // The wait needs both the prompt text and the return to the same product page model;
            // either alone does not end it.
            Until(() => Said("Are you sure to cancel this transaction?") && IsBack(product));
            var booked = Bookings().Single(b => b.Staff?.Name == "Ben Tan");
            Assert.Equal(AppointmentStatus.Pending, booked.AppointmentStatus);
            // Both times are turned to UTC before comparing, so a value that comes back from the
            // server with a different DateTimeKind still matches the same instant.
            Assert.Equal(slot.Timeslot.ToUniversalTime(), booked.StartTime.Value.ToUniversalTime());
            Assert.Equal("Haircut", booked.Products.Single().Name);
            // The booking keeps the total that was charged: the service plus SST.
            Assert.Equal(("RM 47.70", 47.70m), (confirm.GrandTotal, booked.GrandTotal));
        }

        [Fact]
        public void BookAServiceOnBranchSlotsTillTheSlotIsFull()
        {
            SignIn("alice@example.com", "Alice#2026");
            UseModules("APPOINT_WITHOUT_HOST");
            // Null on the first pass makes PickSlot take the first unlocked slot. After that it
            // holds that slot's time, so the later passes pick the very same slot again.
            DateTime? taken = null;
            for (var i = 0; i < 3; i++)
            {
                var product = OpenItem("Haircut");
                product.BookingCommand.Execute(null);
                // No crew step: the branch's slots come at once; its two seats per slot go one by one.
                var date = WaitFor<SelectAppointmentDatePageModel>();
                var slot = PickSlot(date, taken);
                taken = slot.Timeslot;
                date.SelectedTimeSlot = slot;
                date.SelectTimeslotCommand.Execute(null);
                // Passes 0 and 1 each book one seat. On pass 2 the slot must show as locked, and
                // the tap must leave the date page in place, so no confirmation is awaited.
                if (i == 2)
                {
                    Assert.True(slot.IsLocked);
                    Assert.Same(date, PageModel<SelectAppointmentDatePageModel>());
                    break;
                }
                var confirm = Confirmation();
                confirm.ConfirmAppointmentCommand.Execute(null);
                // Going back home leaves the tabbed main page showing, which OpenItem needs at the
                // start of the next pass.
                WaitFor<SuccessAppointmentPageModel>().BackHomePageCommand.Execute(null);
                WaitFor<RetailHomePageModel>();
            }
            // Only bookings with no staff at the shared slot time are counted. Exactly two must
            // exist, one for each completed pass.
            var booked = Bookings().Where(b => b.Staff == null && b.StartTime.Value.ToUniversalTime() == taken.Value.ToUniversalTime()).ToList();
            Assert.Equal(2, booked.Count);
            Assert.All(booked, b => Assert.Equal("Haircut", b.Products.Single().Name));
        }

        [Fact]
        public void ADayTheBranchIsClosedShowsNoSlotsInPlaceOfTheDayBefore()
        {
            SignIn("alice@example.com", "Alice#2026");
            UseModules("APPOINT_WITHOUT_HOST");
            // Demo Riverside is closed on Sundays.
            OpenItem("Haircut", branchId: "2").BookingCommand.Execute(null);
            var date = WaitFor<SelectAppointmentDatePageModel>();
            Until(() => date.ActionText != null);
            // The open day is tomorrow, or Monday when today is Saturday, so it is never a Sunday.
            // For example, from Wednesday it is Thursday.
            var open = DateTime.Today.AddDays(DateTime.Today.DayOfWeek == DayOfWeek.Saturday ? 2 : 1);
            TapDay(open);
            Until(() => date.Timeslots.Count > 0 && date.Timeslots.All(t => t.Timeslot.Date == open));
            // 7 minus the open day's DayOfWeek lands on the next Sunday. A Thursday (4) moves 3
            // days forward. Since the open day is never a Sunday, the step is 1 to 6 days.
            TapDay(open.AddDays(7 - (int)open.DayOfWeek));
            // The closed day must clear the slots rather than keep the open day's list, and the
            // action text must then read the closed-shop resource.
            Until(() => date.Timeslots.Count == 0);
            Assert.Equal(AppResources.ShopClose, date.ActionText);
        }

        [Fact]
        public void PastAndTakenSlotsOfACrewCannotBePicked()
        {
            SignIn("alice@example.com", "Alice#2026");
            OpenItem("Haircut").BookingCommand.Execute(null);
            var crew = WaitFor<SelectServiceCrewPageModel>();
            Until(() => crew.Staffs.Count == 2);
            crew.SelectedCrew = crew.Staffs.First(s => s.Name == "Aina Rahman");
            crew.SelectCrewCommand.Execute(null);
            var date = WaitFor<SelectAppointmentDatePageModel>();
            // Today's slots come on appearing, without those already begun.
            Until(() => date.ActionText != null);
            Assert.All(date.Timeslots, t => Assert.True(t.Timeslot > DateTime.Now));

            var slot = PickSlot(date);
            // Books the same slot for staff id 1 through the service, outside the page, so the
            // date page only learns of it when it reloads.
            BookCrew("201", "1", slot.Timeslot.ToUniversalTime());
            // Aina's slot is now taken: it shows locked and a tap on it goes nowhere; the server refuses it too.
            slot = PickSlot(date, slot.Timeslot);
            Assert.True(slot.IsLocked);
            date.SelectedTimeSlot = slot;
            date.SelectTimeslotCommand.Execute(null);
            Assert.Same(date, PageModel<SelectAppointmentDatePageModel>());
            var order = new List<ProductOrderDTO> { new ProductOrderDTO { ProductId = "201", Quantity = 1 } };
            // The same order sent straight to the service must come back as 0, unlike BookCrew,
            // where a success gives an id above 0.
            Assert.Equal(0, Task.Run(() => Resolve<IBookingService>().MakeRetailStaffAppointment(order, "1", slot.Timeslot.ToUniversalTime(), "")).Result);
        }

        [Fact]
        public void BookingAsksAGuestToSignInAndNeedsABookingModule()
        {
            Start();
            WaitFor<OnBoardingPageModel>().ContinueAsGuestCommand.Execute(null);
            // The guest path ends when the main page becomes the tabbed page. OpenItem relies on
            // that page.
            Until(() => Application.Current.MainPage is TabbedPage);
            var product = OpenItem("Haircut");
            product.BookingCommand.Execute(null);
            Until(() => Said(AppResources.LoginToCont));
            // The same product page model is still shown, so the sign-in prompt did not navigate
            // anywhere.
            Assert.Same(product, PageModel<ProductDetailPageModel>());

            SignIn("alice@example.com", "Alice#2026");
            // With no arguments, an empty module list is saved, so the company has no booking
            // module and the booking command is refused with a message.
            UseModules();
            // canBook false stops OpenItem from waiting for CanBook, which would never turn true
            // here.
            product = OpenItem("Haircut", false);
            product.BookingCommand.Execute(null);
            Until(() => Said("This app does not support booking."));
            Assert.Same(product, PageModel<ProductDetailPageModel>());
        }

        [Fact]
        public void ReserveATableForSomePersonsButNotForNone()
        {
            SignIn("bob@example.com", "Bob#2026");
            var product = OpenItem("Dinner Table");
            // The item must be a reservation product and must show its quantity picker before the
            // person count is changed.
            Assert.True(product.IsReserveProduct && product.ProductQuantityVisibility);
            product.DeductQuantityCommand.Execute(null);
            Assert.Equal(0, product.Quantity);
            product.BookingCommand.Execute(null);
            Until(() => Said("Number of persons must greater than 0"));
            Assert.Same(product, PageModel<ProductDetailPageModel>());

            // Four taps take the person count from 0 to 4. That count is the booked quantity
            // asserted at the end.
            for (var i = 0; i < 4; i++)
            {
                product.AddQuantityCommand.Execute(null);
            }
            product.BookingCommand.Execute(null);
            var date = WaitFor<SelectAppointmentDatePageModel>();
            date.SelectedTimeSlot = PickSlot(date);
            date.SelectTimeslotCommand.Execute(null);
            var confirm = Confirmation();
            // Each row is a Grid. Its children are joined with "|", taking a Label's text or the
            // text of a Label inside a Frame. Any other child gives null, which string.Join writes
            // as empty.
            var rows = ((AppointmentConfirmationPage)Shown)._serviceLayout.Children.Cast<Grid>()
                .Select(g => string.Join("|", g.Children.Select(c => (c as Label)?.Text ?? ((c as Frame)?.Content as Label)?.Text)));
            Assert.Equal(new[] { "4| Pax Dinner Table|RM 0.00" }, rows);
            confirm.ConfirmAppointmentCommand.Execute(null);
            // Nothing to pay: the reservation is marked paid and the success page shows.
            WaitFor<SuccessAppointmentPageModel>();
            var booked = Bookings().Single(b => b.Products.Any(p => p.Name == "Dinner Table"));
            // The person count is stored as the booked quantity of the single product line, and no
            // staff is attached.
            Assert.Equal(4, booked.Products.Single().BookedQuantity);
            Assert.Null(booked.Staff);
            Assert.Equal(AppointmentStatus.Pending, booked.AppointmentStatus);
        }

        [Fact]
        public void MyBookingsShowLabelsStatusesDetailsAndHistory()
        {
            SignIn("bob@example.com", "Bob#2026");
            // Times are built from tomorrow's UTC date plus whole hours, so every booking falls on
            // the future day.
            var day = DateTime.UtcNow.Date.AddDays(1);
            BookCrew("201", "2", day.AddHours(3));
            // 25.44 covers two Lattes at 12.00 each (24.00) plus 1.44 tax, matching the detail
            // totals checked below.
            var pickup = Order(FulfillmentMethod.SelfPickUp, day.AddHours(5), 25.44m, ("101", 2));
            var table = Order(FulfillmentMethod.Other, day.AddHours(6), 0, ("301", 3));
            // The staff account moves the pickup with Status 2 and the table with Status 3. The
            // lists below show them as Accepted and as Rejected in history.
            StaffCall("ApproveOrRejectAppointment", new { AppointmentId = pickup, Status = 2 });
            StaffCall("ApproveOrRejectAppointment", new { AppointmentId = table, Status = 3 });

            var list = OpenBookings();
            Until(() => list.Appointments.Count == 2);
            // Only two of the three bookings are listed. The rejected table appears only in
            // history, and the accepted order appears both here and there.
            Assert.Equal(new[] { "Ben Tan|Pending|30 mins", "Self pick-up (2 items)|Accepted|1440 mins" },
                list.Appointments.Select(a => $"{a.Staff.Name}|{a.Status}|{a.Durations}"));

            list.SelectedAppointment = list.Appointments[1];
            var detail = WaitFor<RetailBookingDetailPageModel>();
            Assert.Equal(new[] { "2|Latte|RM 24.00" }, DetailRows());
            // Price, tax and grand total are read from the detail page model as formatted strings.
            // The grand total has no space after the currency, unlike the other two.
            Assert.Equal(new[] { "RM 24.00", "RM 1.44", "RM25.44" }, new[] { detail.TotalPrice, detail.TotalSST, detail.GrandTotal });
            // An accepted order is no longer "approved" to the detail page, so it offers no cancel.
            Assert.False(detail.CancelAvailable || detail.HostVisibility);
            detail.BackCommand.Execute(null);

            WaitFor<RetailBookingPageModel>().GoHistoryCommand.Execute(null);
            var history = WaitFor<RetailBookingHistoryPageModel>();
            Until(() => history.Appointments.Count == 2);
            // History shows the rejected reservation first and the accepted order second. The test
            // opens the second one by index.
            Assert.Equal(new[] { "Reservation|Rejected", "Self pick-up (2 items)|Accepted" },
                history.Appointments.Select(a => $"{a.Staff.Name}|{a.Status}"));
            history.SelectedAppointment = history.Appointments[1];
            detail = WaitFor<RetailBookingDetailPageModel>();
            Assert.Equal("RM25.44", detail.GrandTotal);
            Assert.False(detail.CancelAvailable);
        }

        [Fact]
        public void CancelAPendingBookingAndAmendALineOfAPendingOrder()
        {
            SignIn("bob@example.com", "Bob#2026");
            var day = DateTime.UtcNow.Date.AddDays(1);
            var haircut = BookCrew("201", "1", day.AddHours(3));
            // 33.39 covers two Lattes (24.00) and one croissant (7.50), 31.50 in all, plus 1.89
            // tax at the ratio Order uses.
            var pickup = Order(FulfillmentMethod.SelfPickUp, day.AddHours(5), 33.39m, ("101", 2), ("103", 1));

            var list = OpenBookings();
            Until(() => list.Appointments.Count == 2);
            list.SelectedAppointment = list.Appointments.Single(a => a.Id == haircut);
            var detail = WaitFor<RetailBookingDetailPageModel>();
            Assert.True(detail.CancelAvailable && detail.HostVisibility);
            Answer(true);
            detail.CancelAppointmentCommand.Execute(null);
            // The wait ends only when the confirm-cancel message has been shown and the list page
            // model is back on screen.
            Until(() => Said(AppResources.ConfirmCancel) && IsBack(list));
            Assert.Equal(AppointmentStatus.Cancelled, Booking(haircut).AppointmentStatus);
            // The cancelled booking drops off the list, leaving only the pickup order for the next
            // step.
            Until(() => list.Appointments.Count == 1);

            list.SelectedAppointment = list.Appointments.Single();
            detail = WaitFor<RetailBookingDetailPageModel>();
            Assert.Equal("RM 31.50", detail.TotalPrice);
            // Row 0 is the Latte line. Tapping it opens the edit page, where one more unit makes
            // it three.
            TapRow(0);
            var edit = WaitFor<EditProductPageModel>();
            edit.AddQuantityCommand.Execute(null);
            edit.UpdateCommand.Execute(null);
            // The detail rebuilds its rows as it appears again.
            Until(() => IsBack(detail) && DetailRows().SequenceEqual(new[] { "3|Latte|RM 36.00", "1|Butter Croissant|RM 7.50" }));
            Assert.Equal("RM 43.50", detail.TotalPrice);

            // Down to 0 the button turns to a red Remove, and the line leaves the order.
            TapRow(1);
            edit = WaitFor<EditProductPageModel>();
            edit.DeductQuantityCommand.Execute(null);
            Assert.Equal("Remove", ((EditProductPage)Shown)._btnAction.Text);
            edit.UpdateCommand.Execute(null);
            Until(() => IsBack(detail));
            var order = Booking(pickup);
            Assert.Equal(new[] { "Latte x3" }, order.Products.Select(p => $"{p.Name} x{p.BookedQuantity}"));
            // The grand total moves by one Latte's 12.00 added and the croissant's 7.50 taken off,
            // with no tax on either change: 33.39 + 12 − 7.5 = 37.89.
            Assert.Equal(33.39m + 12m - 7.5m, order.GrandTotal);
            Assert.Equal(AppointmentStatus.Pending, order.AppointmentStatus);
        }

        [Fact]
        public void ABookingThatMovedOnCannotBeAmendedOrCancelled()
        {
            SignIn("bob@example.com", "Bob#2026");
            var day = DateTime.UtcNow.Date.AddDays(1);
            BookCrew("201", "1", day.AddHours(3));
            var pickup = Order(FulfillmentMethod.SelfPickUp, day.AddHours(5), 25.44m, ("101", 2));
            var list = OpenBookings();
            Until(() => list.Appointments.Count == 2);

            // A service line can't be amended.
            list.SelectedAppointment = list.Appointments.Single(a => a.Id != pickup);
            var detail = WaitFor<RetailBookingDetailPageModel>();
            TapRow(0);
            // The same detail page model is still shown, so the tap on a service line opened
            // nothing.
            Assert.Same(detail, PageModel<RetailBookingDetailPageModel>());
            detail.BackCommand.Execute(null);

            // The staff approves the order while it is open: the update fails silently and the page stays.
            list = WaitFor<RetailBookingPageModel>();
            Until(() => list.Appointments.Count == 2);
            list.SelectedAppointment = list.Appointments.Single(a => a.Id == pickup);
            detail = WaitFor<RetailBookingDetailPageModel>();
            TapRow(0);
            var edit = WaitFor<EditProductPageModel>();
            // The order is approved while the edit page is open, so the following update meets an
            // order that is no longer pending.
            StaffCall("ApproveOrRejectAppointment", new { AppointmentId = pickup, Status = 2 });
            edit.AddQuantityCommand.Execute(null);
            edit.UpdateCommand.Execute(null);
            // PressEnabled turning true again marks the end of the update attempt. The edit page
            // stays, and the server keeps the quantity at 2.
            Until(() => edit.PressEnabled);
            Assert.Same(edit, PageModel<EditProductPageModel>());
            Assert.Equal(2, Booking(pickup).Products.Single().BookedQuantity);
            edit.BackCommand.Execute(null);

            // Then rejects it: the cancel the page still offers is refused.
            WaitFor<RetailBookingDetailPageModel>();
            StaffCall("ApproveOrRejectAppointment", new { AppointmentId = pickup, Status = 3 });
            Answer(true);
            detail.CancelAppointmentCommand.Execute(null);
            // The page still offers cancel for the rejected order. The attempt ends in the generic
            // error message, and the status stays Rejected.
            Until(() => Said(AppResources.SomethingWentWrong));
            Assert.Same(detail, PageModel<RetailBookingDetailPageModel>());
            Assert.Equal(AppointmentStatus.Rejected, Booking(pickup).AppointmentStatus);
        }

        [Fact]
        public void StaffApprovesDeclinesCancelsAndOpensTheClientAndTheStaffList()
        {
            SignIn("aina@demo-salon.example", "Staff#2026");
            var day = DateTime.UtcNow.Date.AddDays(1);
            // Three bookings come from two other accounts: one staffed service for tomorrow, and
            // two table requests without staff, for tomorrow and the day after.
            var haircut = UserBooks("bob@example.com", "Bob#2026", "MakeRetailStaffAppointment", "201", 1, day.AddHours(3), "1");
            var table = UserBooks("alice@example.com", "Alice#2026", "MakeRetailAppointment", "301", 2, day.AddHours(4), null);
            var later = UserBooks("alice@example.com", "Alice#2026", "MakeRetailAppointment", "301", 4, day.AddDays(1).AddHours(4), null);

            var tabs = (TabbedPage)Application.Current.MainPage;
            Assert.Equal("Appointment", tabs.Children[1].Title);
            tabs.CurrentPage = tabs.Children[1];
            var manager = WaitFor<AppointmentManagerPageModel>();
            Until(() => manager.RequestAppointments.Count == 2);
            // Requests are grouped by date: two on the first day, one on the next.
            Assert.Equal(new[] { 2, 1 }, manager.RequestAppointments.Select(g => g.Count));
            // The second group's label is the later date turned to local time and written as "dd
            // MMM yyyy".
            Assert.Equal(day.AddDays(1).AddHours(4).ToLocalTime().ToString("dd MMM yyyy"), manager.RequestAppointments[1].DisplayDate);
            var rows = manager.RequestAppointments.SelectMany(g => g).ToList();
            // A request with a staff member offers Approve, and one without offers Assign, which
            // goes through the staff picker first.
            Assert.Equal(new[] { "Bob|Haircut|Approve", "Alice|Dinner Table|Assign", "Alice|Dinner Table|Assign" },
                rows.Select(r => $"{r.CustomerName}|{r.ServicesOrdered}|{r.ApproveButtonName}"));

            rows[0].ApproveCommand.Execute(null);
            Until(() => manager.ApprovedAppointments.Count == 1);
            // "Assign" lists the branch's staff; the one picked is assigned as the request is approved.
            manager.RequestAppointments.SelectMany(g => g).Single(r => r.Id == table).ApproveCommand.Execute(null);
            var assign = WaitFor<AssignStaffPageModel>();
            Until(() => assign.StaffList.Count == 2);
            Assert.Equal(new[] { "Aina Rahman", "Ben Tan" }, assign.StaffList.Select(s => s.Name));
            // Setting the selected staff is enough to assign and approve. No command is run, and
            // the wait below covers the return to the manager.
            assign.SelectedStaff = assign.StaffList[0];
            Until(() => IsBack(manager) && manager.ApprovedAppointments.SelectMany(g => g).Count() == 2);
            Assert.Equal("Aina Rahman", manager.ApprovedAppointments.SelectMany(g => g).Single(r => r.Id == table).Staff.Name);
            Assert.Equal(AppointmentStatus.Approved, Booking(haircut).AppointmentStatus);
            Assert.Equal((AppointmentStatus.Approved, "Aina Rahman"), (Booking(table).AppointmentStatus, Booking(table).Staff.Name));

            // After the two approvals, only the later table request is left. Single fails if any
            // other request remains.
            manager.RequestAppointments.SelectMany(g => g).Single().DeclineCommand.Execute(null);
            Until(() => manager.RequestAppointments.Count == 0);
            Assert.Equal(AppointmentStatus.Rejected, Booking(later).AppointmentStatus);

            // Cancel asks first: "Cancel" keeps it, "OK" rejects it.
            var approved = manager.ApprovedAppointments.SelectMany(g => g).Single(r => r.Id == table);
            // The first call is made without Answer(true). The prompt shows, and the booking must
            // still be Approved afterwards.
            approved.CancelCommand.Execute(null);
            Until(() => Said("Are you sure to cancel this appointment ?"));
            Assert.Equal(AppointmentStatus.Approved, Booking(table).AppointmentStatus);
            Answer(true);
            // With Answer(true) queued, the same command now rejects the booking, and it leaves
            // the approved list.
            approved.CancelCommand.Execute(null);
            Until(() => manager.ApprovedAppointments.SelectMany(g => g).Count() == 1);
            Assert.Equal(AppointmentStatus.Rejected, Booking(table).AppointmentStatus);

            // A tap on a row shows the client.
            var bob = manager.ApprovedAppointments.SelectMany(g => g).Single();
            // Setting the selected approved row is what opens the client popup. The popup is found
            // on the popup stack, not on the navigation stack.
            manager.SelectedApproved = bob;
            Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is ClientProfilePopupPage);
            var popup = (ClientProfilePopupPage)PopupNavigation.Instance.PopupStack.Last();
            Assert.Equal(new[] { "Bob", "+60122222223" }, new[] { popup.FindByName<Label>("lblName").Text, popup.FindByName<Label>("lblPhone").Text });
            // Clears the popup stack so the client popup does not stay on screen.
            PopupNavigation.Instance.PopAllAsync();
        }

        [Fact]
        public void StaffCannotApproveARequestTheClientCancelled()
        {
            SignIn("aina@demo-salon.example", "Staff#2026");
            var haircut = UserBooks("bob@example.com", "Bob#2026", "MakeRetailStaffAppointment", "201", 1, DateTime.UtcNow.Date.AddDays(1).AddHours(3), "1");
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children[1];
            var manager = WaitFor<AppointmentManagerPageModel>();
            Until(() => manager.RequestAppointments.Count == 1);
            // The client cancels through the API after the manager has already loaded the request,
            // so the page still holds a row for it.
            Call("bob@example.com", "Bob#2026", "api/v1/company/CancelRetailAppointment", new { Id = haircut });

            var row = manager.RequestAppointments[0][0];
            row.ApproveCommand.Execute(null);
            // PressEnabled turning true marks the end of the approve attempt. The row stays in the
            // requests, nothing moves to approved, and the server keeps Cancelled.
            Until(() => manager.PressEnabled);
            Assert.Same(row, manager.RequestAppointments[0][0]);
            Assert.Empty(manager.ApprovedAppointments);
            Assert.Equal(AppointmentStatus.Cancelled, Booking(haircut).AppointmentStatus);
        }

        /// <summary>Opens the Menu tab on the first branch and the product or service of that name.</summary>
        static ProductDetailPageModel OpenItem(string name, bool canBook = true, string branchId = "1")
        {
            // The Menu is the third tab. It shows either a branch list or, with a single branch,
            // the branch details directly, so both are awaited.
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children[2];
            Until(() => PageModel<BranchListPageModel>() != null || PageModel<BranchDetailsPageModel>() != null);
            var branches = PageModel<BranchListPageModel>();
            if (branches != null)
            {
                Until(() => branches.Shops.Count > 0);
                ((BranchListPage)Shown)._branchCollection.SelectedItem = branches.Shops.First(s => s.BranchId == branchId);
                branches.GoBranchDetailsPageCommand.Execute(null);
            }
            var menu = WaitFor<BranchDetailsPageModel>();
            Until(() => menu.ServiceGroups.Count > 0);
            // Services are searched first, then products. First throws if the name is in neither
            // group.
            var item = menu.ServiceGroups.SelectMany(g => g).FirstOrDefault(p => p.Name == name);
            if (item != null)
            {
                menu.SelectedService = item;
                menu.SelectServiceCommand.Execute(null);
            }
            else
            {
                menu.SelectedProduct = menu.ProductGroups.SelectMany(g => g).First(p => p.Name == name);
                menu.SelectProductCommand.Execute(null);
            }
            var product = WaitFor<ProductDetailPageModel>();
            // With canBook true, this waits until the loaded product allows booking. With false,
            // it returns at once.
            Until(() => product.Product.CanBook || !canBook);
            return product;
        }

        /// <summary>Shows tomorrow's slots and gives the first one that can be picked.</summary>
        static StaffAvailabilityResponse PickSlot(SelectAppointmentDatePageModel date, DateTime? again = null)
        {
            // Today's slots load on appearing; tomorrow's are asked for after them.
            Until(() => date.ActionText != null);
            // The current collection is kept by reference. The wait needs a different instance, so
            // it only works while tapping a day replaces Timeslots rather than changing it in
            // place.
            var shown = date.Timeslots;
            TapDay(DateTime.Today.AddDays(1));
            Until(() => date.Timeslots != shown && date.Timeslots.Count > 0 && date.Timeslots.All(t => t.Timeslot.Date == DateTime.Today.AddDays(1)));
            // Without again, the first unlocked slot is returned. With again, it must match
            // exactly one slot's time, or Single throws.
            return again == null ? date.Timeslots.First(t => !t.IsLocked) : date.Timeslots.Single(t => t.Timeslot == again);
        }

        /// <summary>Keeps these modules as the app's settings, as a company that has only these.</summary>
        static void UseModules(params string[] modules)
        {
            // The store call runs on a pool thread, and the test blocks until it finishes. The
            // saved list replaces the settings, so an empty array leaves no modules.
            Task.Run(() => Resolve<IApplicationDataStore>().SaveSettings(modules.ToList())).Wait();
        }

        /// <summary>
        /// Bookings are the second tab. The same tab holds the appointment manager for a staff
        /// sign-in.
        /// </summary>
        static RetailBookingPageModel OpenBookings()
        {
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children[1];
            return WaitFor<RetailBookingPageModel>();
        }

        static List<string> DetailRows()
        {
            // The children are copied with ToArray before reading, since Until polls this while
            // the page may be rebuilding its rows. The row format is the same as in the
            // reservation test.
            return ((RetailBookingDetailPage)Shown)._serviceLayout.Children.ToArray().Cast<Grid>()
                .Select(g => string.Join("|", g.Children.Select(c => (c as Label)?.Text ?? ((c as Frame)?.Content as Label)?.Text))).ToList();
        }

        /// <summary>Taps a line of the booking detail page.</summary>
        static void TapRow(int index)
        {
            // Runs the command of the row's first gesture recognizer, as a tap would. A row with
            // no recognizer makes the index throw.
            var row = ((RetailBookingDetailPage)Shown)._serviceLayout.Children[index];
            ((TapGestureRecognizer)row.GestureRecognizers[0]).Command.Execute(null);
        }

        /// <summary>Books a service with a crew member through the app's own booking service, at branch 1.</summary>
        static int BookCrew(string productId, string staffId, DateTime start)
        {
            // Stores branch "1" as the current branch first, as the service call below takes no
            // branch argument.
            SaveBranch();
            var order = new List<ProductOrderDTO> { new ProductOrderDTO { ProductId = productId, Quantity = 1 } };
            var id = Task.Run(() => Resolve<IBookingService>().MakeRetailStaffAppointment(order, staffId, start, "")).Result;
            // A refused booking gives 0, as in the past-and-taken test, so an id above 0 marks
            // success.
            Assert.True(id > 0);
            return id;
        }

        static int Order(FulfillmentMethod method, DateTime start, decimal grandTotal, params (string Id, int Quantity)[] lines)
        {
            SaveBranch();
            var dto = new MakeRetailAppoinmentDTO
            {
                ProductQuantity = lines.Select(l => new ProductOrderDTO { ProductId = l.Id, Quantity = l.Quantity }).ToList(),
                StartTime = start,
                Remarks = "",
                FulfillmentMethod = method,
                GrandTotal = grandTotal,
                Tax = grandTotal == 0 ? 0 : Math.Round(grandTotal / 1.06m * 0.06m, 2)
            };
            var id = Task.Run(() => Resolve<IBookingService>().MakeRetailAppointment(dto)).Result;
            Assert.True(id > 0);
            return id;
        }

        static void SaveBranch()
        {
            Task.Run(() => Resolve<ISecurityTokenDataStore>().SaveBranchInfo(new ShopViewModel { BranchId = "1" })).Wait();
        }

        static RetailAppointmentDTO Booking(int id)
        {
            return Task.Run(() => Resolve<IBookingService>().GetRetailAppointmentsDetailById(id)).Result;
        }

        /// <summary>What the branch's staff member does from her own phone: a call to the server as her.</summary>
        static void StaffCall(string route, object body)
        {
            // The staff routes answer with the bare body "true" on success. Any other body fails
            // the test.
            Assert.Equal("true", Call("aina@demo-salon.example", "Staff#2026", "api/v1/company/" + route, body));
        }

        /// <summary>Another user books from their own phone, at branch 1.</summary>
        static int UserBooks(string email, string password, string route, string productId, int quantity, DateTime start, string staffId)
        {
            // The body carries the branch and start time explicitly. StaffId is null for the plain
            // retail route.
            var body = new { CompanyBranchId = "1", StaffId = staffId, StartTime = start, Remarks = "", ProductQuantity = new[] { new { ProductId = productId, Quantity = quantity } } };
            // The response body must be a bare integer id. Anything else makes int.Parse throw.
            return int.Parse(Call(email, password, "api/v2/company/" + route, body));
        }

        static string Call(string email, string password, string path, object body)
        {
            // Each call uses a fresh client and a fresh login, so it never shares the app's
            // session or token.
            using var http = new HttpClient { BaseAddress = new Uri(ApiUrl) };
            var login = http.PostAsync("api/v1/user/Login", Json(new { Email = email, Password = password })).Result;
            // The token is read case-insensitively from the login response. If the field is
            // missing, GetValue gives null and ToString throws.
            var token = JObject.Parse(login.Content.ReadAsStringAsync().Result).GetValue("Token", StringComparison.OrdinalIgnoreCase).ToString();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return http.PostAsync(path, Json(body)).Result.Content.ReadAsStringAsync().Result;
        }

        static StringContent Json(object body) => new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

        static List<RetailAppointmentDTO> Bookings()
        {
            // Lists the signed-in user's appointments through the app's company service. Tests
            // filter this list to find the booking they made.
            return Task.Run(() => Resolve<ICompanyService>().GetAppointmentByAppUser()).Result;
        }
    }
}
