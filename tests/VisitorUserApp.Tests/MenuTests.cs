/*
 * Drives the app's page models through the whole menu flow, checking the results in the local
 * store and in the test server's orders: branch list, branch menu, product detail, cart, receive
 * method, date and slot, confirmation, vouchers and payment. Each test signs in first. The private
 * helpers at the bottom chain one step into the next. OpenMenu runs OpenMenuTab and then
 * PickBranch, AddToCart and FillCartAndOpenIt build on OpenProduct, and CheckOut runs
 * FillCartAndOpenIt, CheckOutCart and PickTomorrowsFirstSlot in that order. Every helper returns
 * the page model its step lands on, so a test carries on from there. Module changes through
 * SetModulesWithout are made before the menu is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.Enum;
using VisitorUserApp.Page.Menu;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Forms;
using Xunit;
using static VisitorUserApp.Tests.TestApp;

namespace VisitorUserApp.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Checks the branch order against the list's own sort by status and then name, so the
        /// expected order comes from the loaded data and not from a fixed list.
        /// </summary>
        [Fact]
        public void MenuTabAsksForABranchSortedByStatusThenNameAndKeepsThePick()
        {
            SignIn("alice@example.com", "Alice#2026");
            var list = OpenMenuTab<BranchListPageModel>();
            // Three branches are expected; waiting for the full count keeps the sort check below
            // from running on a half-filled list.
            Until(() => list.Shops.Count == 3);

            // Open branches come first, the one with no hours today last, each group by name.
            var shops = list.Shops.ToList();
            Assert.Equal(shops.OrderBy(x => x.Status).ThenBy(x => x.ShopName).Select(x => x.ShopName), shops.Select(x => x.ShopName));
            Assert.Equal("Demo Airport", shops.Last().ShopName);
            Assert.Equal(ShopStatus.TemporarilyClosed, shops.Last().Status);
            Assert.Equal(AppResources.Temporarilyclosed, shops.Last().OperatingMessage);

            // Picking a branch stores it as the current branch; this one is stored with id "1",
            // the same id the notice tests expect after switching to a product's branch.
            var menu = PickBranch("Demo Central");
            Assert.Equal("1", Store().GetBranchInfo().Result.BranchId);
            Until(() => menu.ProductGroups.Count > 0);
            Assert.Equal("Demo Central", menu.ShopModel.ShopName);
        }

        [Fact]
        public void MenuListsProductsByCategoryFindsThemBySearchAndOpensOne()
        {
            SignIn("alice@example.com", "Alice#2026");
            var menu = OpenMenu("Demo Central");
            // Products and services come as two separate grouped lists, each with its categories
            // in this order.
            Assert.Equal(new[] { "Coffee", "Pastry" }, menu.ProductGroups.Select(g => g.Category));
            Assert.Equal(new[] { "Hair", "Tables" }, menu.ServiceGroups.Select(g => g.Category));

            // Answer queues the choice for the next prompt, so the category list opened by
            // ShowCategoryCommand resolves to Pastry.
            Answer("Pastry");
            menu.ShowCategoryCommand.Execute(null);
            Until(() => menu.SelectedCategory == "Pastry");

            // Typing in the search box narrows both lists to the names holding the text.
            var page = (BranchDetailsPage)Shown;
            // Setting the entry's Text acts as typing. "lat" matches Latte despite the capital L,
            // so the match ignores case, and it matches no service name.
            page._entryInput.Text = "lat";
            Assert.Equal(new[] { "Latte" }, menu.ProductGroups.SelectMany(g => g).Select(p => p.Name));
            Assert.Empty(menu.ServiceGroups);
            // Clearing the text restores the full lists: three products across the two categories.
            page._entryInput.Text = "";
            Assert.Equal(3, menu.ProductGroups.SelectMany(g => g).Count());

            var detail = OpenProduct(menu, "Butter Croissant");
            Assert.Equal("Butter Croissant", detail.Product.Name);
            // A product not yet in the cart opens at quantity 1 with the add label; CanBook turns
            // true only when booking is allowed, which the test without the order module shows
            // false.
            Assert.Equal(AppResources.AddToCart, detail.ActionButtonText);
            Until(() => detail.Product.CanBook);
            Assert.Equal(1, detail.Quantity);
        }

        [Fact]
        public void CartTakesProductsQuantitiesAndRemovalsAndTheMenuCountFollows()
        {
            SignIn("alice@example.com", "Alice#2026");
            var menu = OpenMenu("Demo Central");
            // CartShow is true while the order module is on; the test that removes the module
            // expects false.
            Assert.True(menu.CartShow);

            AddToCart(menu, "Latte", 2);
            // TotalCartItems is a string counting distinct cart lines, not units: two Lattes make
            // "1".
            Until(() => menu.TotalCartItems == "1");
            AddToCart(menu, "Butter Croissant", 1);
            Until(() => menu.TotalCartItems == "2");

            // The detail page starts at the quantity in the cart; down to 0 the button removes it.
            var latte = OpenProduct(menu, "Latte");
            Until(() => latte.Quantity == 2);
            latte.DeductQuantityCommand.Execute(null);
            latte.DeductQuantityCommand.Execute(null);
            // The label is read from the page's own button, so this checks what the view shows and
            // not only the model.
            Assert.Equal(AppResources.RemoveFromCart, ((ProductDetailPage)Shown)._btnAction.Text);
            // Booking at quantity 0 removes the line and returns to the menu, leaving only the
            // croissant.
            latte.BookingCommand.Execute(null);
            WaitFor<BranchDetailsPageModel>();
            Until(() => menu.TotalCartItems == "1");

            // Changing the quantity replaces the line.
            AddToCart(menu, "Butter Croissant", 3);
            // The store holds a single croissant line with the new quantity 3, not two lines of 1
            // and 3.
            var cart = Store().GetShoppingCartItem().Result;
            Assert.Equal(("Butter Croissant", 3), (cart.Single().Product.Name, cart.Single().Quantity));
        }

        [Fact]
        public void WithoutTheOrderModuleAProductCannotBeAdded()
        {
            SignIn("alice@example.com", "Alice#2026");
            // The order module is dropped from the stored settings before the menu opens.
            SetModulesWithout(App.Order_Product);
            var menu = OpenMenu("Demo Central");
            var detail = OpenProduct(menu, "Americano");
            Assert.False(detail.Product.CanBook);
            // Booking anyway only shows the message: nothing reaches the cart and the cart button
            // stays hidden.
            detail.BookingCommand.Execute(null);
            Until(() => Said("This app does not support booking. Please contact administrator to enable."));
            Assert.Empty(Store().GetShoppingCartItem().Result);
            Assert.False(menu.CartShow);
        }

        [Fact]
        public void CartChecksOutForDineInThroughTheBranchTimeSlots()
        {
            SignIn("alice@example.com", "Alice#2026");
            // Without the payment module the confirm button reads Confirm instead of Pay Now, and
            // the order is placed without the gateway.
            SetModulesWithout(App.PAYMENT);
            var cart = FillCartAndOpenIt();
            Assert.True(cart.InHouseDeliveryAvailable && cart.SelfPickupAvailable && cart.DineInOrderAvailable);
            // Two Lattes and one croissant make 31.50. The Lattes' 6% tax of 1.44 means the pair
            // costs 24.00, so each Latte is 12.00 and the croissant 7.50.
            Assert.EndsWith("31.50", cart.TotalPrice);
            // The same total string must appear on a Label in the shown page, which ties the model
            // to the view.
            Assert.Contains(Shown.Descendants().OfType<Label>(), l => l.Text == cart.TotalPrice);

            // A row opens its product at the row's quantity; back on the cart the same row opens again.
            var rows = ((ShoppingCartPage)Shown)._ProductCollectionView;
            // Run twice because the selection must be cleared on return. Without that, selecting
            // the same row again would not be a change and would open nothing.
            for (var i = 0; i < 2; i++)
            {
                rows.SelectedItem = cart.Carts.First(c => c.Product.Name == "Latte");
                var latte = WaitFor<ProductDetailPageModel>();
                Until(() => latte.Quantity == 2);
                latte.BackCommand.Execute(null);
                Until(() => IsBack(cart) && rows.SelectedItem == null);
            }

            // Checking out before a receive method is chosen only prompts. TapOn then picks Dine
            // In, and the second checkout moves on to the date page.
            cart.CheckoutCommand.Execute(null);
            Until(() => Said(AppResources.PleaseSelectReceiveMethod));
            TapOn(AppResources.DineIn);
            cart.CheckoutCommand.Execute(null);

            // Tomorrow's first free slot of the branch.
            var date = WaitFor<SelectAppointmentDatePageModel>();
            // ActionText being set marks the date page as loaded before a day is tapped.
            Until(() => date.ActionText != null);
            TapDay(DateTime.Today.AddDays(1));
            Until(() => date.Timeslots.Any(x => x.Timeslot.Date == DateTime.Today.AddDays(1)));
            // The first unlocked slot is kept so its time can be compared with the order's start
            // time.
            var slot = date.Timeslots.First(x => !x.IsLocked);
            date.SelectedTimeSlot = slot;

            var confirm = WaitFor<AppointmentConfirmationPageModel>();
            Until(() => confirm.ConfirmEnabled);
            Assert.Equal("Demo Central", confirm.LocationName);
            Assert.Equal(AppResources.Confirm, confirm.ConfirmText);
            confirm.ConfirmAppointmentCommand.Execute(null);
            WaitFor<SuccessAppointmentPageModel>();

            // Orders are fetched from the server by the user's sub, so this checks what was placed
            // and not the app's state.
            var order = Orders(AliceSub).Single();
            Assert.Equal(FulfillmentMethod.DineInOrder, order.FulfillmentMethod);
            // Both sides are converted to UTC so the comparison does not depend on the kind of
            // time the server returns.
            Assert.Equal(slot.Timeslot.ToUniversalTime(), order.StartTime.Value.ToUniversalTime());
            // The ordered products keep the cart's order and quantities.
            Assert.Equal(new[] { "Latte x2", "Butter Croissant x1" }, order.Products.Select(p => $"{p.Name} x{p.BookedQuantity}"));
        }

        [Fact]
        public void DeliveryAddressesAreAddedEditedDeletedAndChosenAtCheckout()
        {
            SignIn("alice@example.com", "Alice#2026");
            // Checking out for delivery lands on the confirmation page; its location picker leads
            // to the address list, which starts with one saved address.
            var confirm = CheckOut(c => c.SelectDeliveryCommand);
            confirm.SelectLocationCommand.Execute(null);
            var addresses = WaitFor<SelectDeliveryAddressPageModel>();
            Until(() => addresses.Addresses.Count == 1);

            // A new address: each required field in turn, then state and city from the lists.
            addresses.AddAddressCommand.Execute(null);
            var form = WaitFor<AddDeliveryAddressPageModel>();
            Until(() => form.States.Count == 2);
            // Each save with fields missing reports the first missing one, in the order label,
            // address, postal code, state, city.
            form.SaveAddressCommand.Execute(null);
            Until(() => Said("Label is required"));
            form.Label = "office";
            form.SaveAddressCommand.Execute(null);
            Until(() => Said("Address is required"));
            form.Address = "8 jalan kerja";
            form.SaveAddressCommand.Execute(null);
            Until(() => Said("Postal Code is required"));
            form.Postcode = "40000";
            form.SaveAddressCommand.Execute(null);
            Until(() => Said("State is required"));
            // Opening the city list before a state is chosen finds no cities.
            form.ShowCityCommand.Execute(null);
            Until(() => Said("No city found"));
            // Answer queues Selangor for the state list that the next command opens.
            Answer("Selangor");
            form.ShowStateCommand.Execute(null);
            form.SaveAddressCommand.Execute(null);
            Until(() => Said("City is required"));
            Answer("Shah Alam");
            form.ShowCityCommand.Execute(null);
            Until(() => form.SelectedCity == "Shah Alam");
            form.SaveAddressCommand.Execute(null);
            Until(() => addresses.Addresses.Count == 2 && IsBack(addresses));
            // The server stores the label and address in upper case; Shah Alam is city 12 in the
            // test server's data.
            var office = ServerAddresses().Single(a => a.Label == "OFFICE");
            Assert.Equal(("8 JALAN KERJA", "40000", 12), (office.Address, office.PostalCode, office.CityId));

            // Edit it: another city of the state.
            addresses.EditAddressCommand.Execute(addresses.Addresses.First(a => a.Label == "OFFICE"));
            form = WaitFor<AddDeliveryAddressPageModel>();
            Until(() => form.SelectedState == "Selangor" && form.States.Count == 2);
            Answer("Petaling Jaya");
            form.ShowCityCommand.Execute(null);
            Until(() => form.SelectedCity == "Petaling Jaya");
            form.SaveAddressCommand.Execute(null);
            // Petaling Jaya is city 11 in the same data, so the edit changed only the city.
            Until(() => IsBack(addresses) && ServerAddresses().Single(a => a.Label == "OFFICE").CityId == 11);

            // Delete the old one.
            addresses.EditAddressCommand.Execute(addresses.Addresses.First(a => a.Label == "HOME"));
            form = WaitFor<AddDeliveryAddressPageModel>();
            // Editing an existing address shows the delete action.
            Assert.True(form.RemoveVisibility);
            form.DeleteAddressCommand.Execute(null);
            Until(() => IsBack(addresses) && addresses.Addresses.Count == 1);
            Assert.Equal(new[] { "OFFICE" }, ServerAddresses().Select(a => a.Label));

            // Choosing the remaining address returns to the confirmation page with the address
            // label as its location.
            addresses.SelectAddressCommand.Execute(addresses.Addresses.Single());
            Until(() => IsBack(confirm) && confirm.LocationName == "OFFICE");
        }

        [Fact]
        public void VoucherIsTypedOrPickedAndTakenOffTheOrder()
        {
            SignIn("alice@example.com", "Alice#2026");
            SetModulesWithout(App.PAYMENT);
            var confirm = CheckOut(c => c.SelectDineInCommand);
            // Dine-in has no delivery fee: 31.50 of goods plus 1.44 tax gives 32.94 before any
            // voucher.
            Assert.True(confirm.VoucherVisibility);
            Assert.Equal("RM 32.94", confirm.GrandTotal);

            // An unknown code is refused with a message.
            confirm.VoucherCode = "NOPE";
            confirm.ApplyVoucherCommand.Execute(null);
            Until(() => Said("Invalid Code"));

            // 10% of RM 31.50.
            confirm.VoucherCode = "WELCOME10";
            confirm.ApplyVoucherCommand.Execute(null);
            // 10% of 31.50 is 3.15, and 32.94 − 3.15 = 29.79.
            Until(() => confirm.DiscountedValue == "-RM 3.15");
            Until(() => confirm.GrandTotal == "RM 29.79");

            // Picked from the user's vouchers instead: 15% of RM 31.50, rounded.
            confirm.SelectVoucherCommand.Execute(null);
            var vouchers = WaitFor<SelectProductVoucherPageModel>();
            Until(() => vouchers.Vouchers.Count > 0);
            // The user's own vouchers, sorted so the comparison does not depend on the list order.
            Assert.Equal(new[] { "ALICE5", "LOYAL15" }, vouchers.Vouchers.Select(v => v.Code).OrderBy(c => c));
            vouchers.SelectedVoucher = vouchers.Vouchers.First(v => v.Code == "LOYAL15");
            // Picking a voucher returns to the confirmation page by itself. 15% of 31.50 is 4.725,
            // shown as 4.72, and 32.94 − 4.72 = 28.22.
            Until(() => IsBack(confirm) && confirm.DiscountedValue == "-RM 4.72");
            Until(() => confirm.GrandTotal == "RM 28.22");

            confirm.ConfirmAppointmentCommand.Execute(null);
            WaitFor<SuccessAppointmentPageModel>();
            var order = Orders(AliceSub).Single();
            // The server stores the same discount and grand total as decimals.
            Assert.Equal((4.72m, 28.22m), (order.DiscountValue, order.GrandTotal));
        }

        [Fact]
        public void DeliveryOrderShowsFeeMemberDiscountTaxAndVoucherAndIsPlaced()
        {
            // This user has the VIP member discount, which the other test user lacks.
            SignIn("bob@example.com", "Bob#2026");
            SetModulesWithout(App.PAYMENT);
            var confirm = CheckOut(c => c.SelectDeliveryCommand);
            // A delivery order cannot be confirmed before an address is chosen; it asks for one.
            confirm.ConfirmAppointmentCommand.Execute(null);
            Until(() => Said(AppResources.SelectDeliveryAddress));

            confirm.SelectLocationCommand.Execute(null);
            var addresses = WaitFor<SelectDeliveryAddressPageModel>();
            Until(() => addresses.Addresses.Count == 1);
            addresses.SelectAddressCommand.Execute(addresses.Addresses.Single());
            Until(() => IsBack(confirm) && confirm.LocationName == "OFFICE");
            confirm.VoucherCode = "BOB8";
            confirm.ApplyVoucherCommand.Execute(null);

            // RM 31.50 of goods, 6% tax on the taxed Lattes, VIP 5% off the goods, RM 8 voucher.
            Until(() => confirm.DiscountedValue == "-RM 8.00");
            // 31.50 + 1.44 tax + 5.00 delivery − 1.57 member − 8.00 voucher = 28.37. The member
            // discount is 5% of 31.50 = 1.575, shown as 1.57.
            Until(() => confirm.GrandTotal == "RM 28.37");
            Assert.Equal(("RM 31.50", "RM 1.44", "RM 5.00", "-RM 1.57"), (confirm.TotalPrice, confirm.TotalSST, confirm.DeliveryFee, confirm.MemberDiscountValue));

            confirm.ConfirmAppointmentCommand.Execute(null);
            WaitFor<SuccessAppointmentPageModel>();
            // Placing the order empties the local cart.
            Until(() => Store().GetShoppingCartItem().Result.Count == 0);
            // Only the Pending order is taken, since this user also has other appointments on the
            // server.
            var order = Orders(BobSub).Single(o => o.AppointmentStatus == AppointmentStatus.Pending);
            Assert.Equal(FulfillmentMethod.InHouseDelivery, order.FulfillmentMethod);
            Assert.Equal("3 JALAN KERJA, SEKSYEN 13", order.Location);
            // The server's DiscountValue adds the member and voucher discounts: 1.57 + 8.00 =
            // 9.57.
            Assert.Equal((5m, 1.57m, 9.57m, 28.37m), (order.DeliveryFee, order.MemberDiscount, order.DiscountValue, order.GrandTotal));
        }

        [Fact]
        public void PayNowSendsTheOrderToTheGatewayAndMarksItPaid()
        {
            SignIn("alice@example.com", "Alice#2026");
            var confirm = CheckOut(c => c.SelectDineInCommand);
            // With the payment module kept, confirming goes through the payment gateway.
            Assert.Equal(AppResources.PayNow, confirm.ConfirmText);

            // The gateway answers unpaid: "Try Again" sends it once more, "Yes" gives up.
            Answer(false, true);
            confirm.ConfirmAppointmentCommand.Execute(null);
            Until(() => Shown.BindingContext is ShoppingCartPageModel);
            // FormsPlatform.Shown records each message shown; the cancel question is asked once
            // for each unpaid answer.
            Assert.Equal(2, FormsHost.FormsPlatform.Shown.Count(s => s.Contains("Are you sure to cancel this transaction?")));
            // The unpaid order still exists on the server, and the cart keeps both lines for
            // another try.
            var unpaid = Orders(AliceSub).Single();
            Assert.False(unpaid.IsPaid);
            Assert.Equal(2, Store().GetShoppingCartItem().Result.Count);
            Assert.Equal(PaymentMethodEnum.pelnoRix, confirm.CurrentPaymentMethod.PaymentMethodEnum);
            // The old confirmation model is dropped; PayAgain starts again from the cart page the
            // app went back to.
            confirm = null;

            // Checked out again; this time the test makes the gateway answer paid.
            PayAgain();
            var orders = Orders(AliceSub);
            // The retry creates a second order, which is paid; the first stays unpaid.
            Assert.True(orders.Single(o => o.Id != unpaid.Id).IsPaid);
            Assert.False(orders.Single(o => o.Id == unpaid.Id).IsPaid);
            Until(() => Store().GetShoppingCartItem().Result.Count == 0);
        }

        [Fact]
        public void ZeroTotalIsMarkedPaidWithoutTheGateway()
        {
            SignIn("alice@example.com", "Alice#2026");
            var menu = OpenMenu("Demo Central");
            // Dinner Table is found among the services. Booking it goes straight to the date page,
            // not to the cart.
            var table = OpenProduct(menu, "Dinner Table");
            Until(() => table.Product.CanBook);
            table.AddQuantityCommand.Execute(null);
            table.BookingCommand.Execute(null);
            var confirm = PickTomorrowsFirstSlot();
            // Two tables still total RM 0.00, yet the button reads Pay Now.
            Assert.Equal((AppResources.PayNow, "RM 0.00"), (confirm.ConfirmText, confirm.GrandTotal));
            confirm.ConfirmAppointmentCommand.Execute(null);
            WaitFor<SuccessAppointmentPageModel>();
            Assert.True(Orders(AliceSub).Single().IsPaid);
            // No payment message appears, so the zero total is marked paid without reaching the
            // gateway.
            Assert.False(Said("Payment"));
        }

        [Fact]
        public void VoucherMinimumSpendCountsAfterTheMemberDiscount()
        {
            SignIn("bob@example.com", "Bob#2026");
            var confirm = CheckOut(c => c.SelectPickupCommand);
            // Pickup has no delivery fee; the member discount of 1.57 is taken before any voucher.
            Until(() => confirm.MemberDiscountValue == "-RM 1.57");

            // RM 31.50 less the member's RM 1.57 is below WELCOME10's RM 30.
            confirm.VoucherCode = "WELCOME10";
            confirm.ApplyVoucherCommand.Execute(null);
            Until(() => Said("Sorry, minimum spend amount is not reached."));
            // A refused voucher clears the code and hides the discount line. 31.50 + 1.44 − 1.57 =
            // 31.37.
            Assert.Null(confirm.VoucherCode);
            Assert.False(confirm.DiscountedValueVisibility);
            Assert.Equal("RM 31.37", confirm.GrandTotal);

            confirm.VoucherCode = "BOB8";
            confirm.ApplyVoucherCommand.Execute(null);
            // BOB8's minimum is met: 31.37 − 8.00 = 23.37.
            Until(() => confirm.GrandTotal == "RM 23.37");
        }

        /// <summary>
        /// Repeats the dine-in checkout from the cart page, makes the gateway answer paid once, and
        /// waits for the success page. It must follow a checkout that went back to the cart.
        /// </summary>
        static void PayAgain()
        {
            var confirm = CheckOutCart(WaitFor<ShoppingCartPageModel>(), c => c.SelectDineInCommand);
            // The paid answer is set after the cart is checked out and before confirming, so only
            // this payment is answered paid.
            FormsHost.PaymentGatewayService.AnswerPaidOnce();
            confirm.ConfirmAppointmentCommand.Execute(null);
            WaitFor<SuccessAppointmentPageModel>();
        }

        /// <summary>The signed-in user's delivery addresses as the server holds them.</summary>
        static List<UserAddressDTO> ServerAddresses() => Resolve<IUserService>().GetUserDeliveryAddress().Result;

        /// <summary>
        /// Fills the cart, picks the receive method on the cart page, takes tomorrow's first free
        /// slot and waits for the confirmation page's totals.
        /// </summary>
        static AppointmentConfirmationPageModel CheckOut(Func<ShoppingCartPageModel, System.Windows.Input.ICommand> method)
        {
            return CheckOutCart(FillCartAndOpenIt(), method);
        }

        /// <summary>
        /// Runs the receive-method command, then checkout, then the date step. The method must come
        /// first, or checkout only prompts for one, as the dine-in test shows.
        /// </summary>
        static AppointmentConfirmationPageModel CheckOutCart(ShoppingCartPageModel cart, Func<ShoppingCartPageModel, System.Windows.Input.ICommand> method)
        {
            method(cart).Execute(null);
            cart.CheckoutCommand.Execute(null);
            return PickTomorrowsFirstSlot();
        }

        /// <summary>On the date page: tomorrow, its first free slot; waits for the confirmation's totals.</summary>
        static AppointmentConfirmationPageModel PickTomorrowsFirstSlot()
        {
            var date = WaitFor<SelectAppointmentDatePageModel>();
            Until(() => date.ActionText != null);
            TapDay(DateTime.Today.AddDays(1));
            // Waiting for slots dated tomorrow keeps the first-unlocked pick from landing on a
            // slot of the day shown before.
            Until(() => date.Timeslots.Any(x => x.Timeslot.Date == DateTime.Today.AddDays(1)));
            date.SelectedTimeSlot = date.Timeslots.First(x => !x.IsLocked);
            var confirm = WaitFor<AppointmentConfirmationPageModel>();
            // ConfirmEnabled turning true marks the confirmation totals as loaded.
            Until(() => confirm.ConfirmEnabled);
            return confirm;
        }

        /// <summary>
        /// Server user ids used to fetch each test user's orders.
        /// </summary>
        const string AliceSub = "0b6f6a2e-1111-4c1e-9a11-000000000001";
        const string BobSub = "0b6f6a2e-2222-4c1e-9a11-000000000002";

        /// <summary>The user's current orders and bookings as the server holds them.</summary>
        static List<RetailAppointmentDTO> Orders(string sub) => Server<List<RetailAppointmentDTO>>("api/v1/company/GetAppointmentByAppUser", new { Sub = sub });

        /// <summary>Adds two Lattes and a Butter Croissant of Demo Central and opens the cart.</summary>
        static ShoppingCartPageModel FillCartAndOpenIt()
        {
            var menu = OpenMenu("Demo Central");
            AddToCart(menu, "Latte", 2);
            AddToCart(menu, "Butter Croissant", 1);
            Until(() => menu.TotalCartItems == "2");
            menu.ViewCartCommand.Execute(null);
            var cart = WaitFor<ShoppingCartPageModel>();
            // TotalPrice being set marks the cart totals as computed.
            Until(() => cart.Carts.Count == 2 && cart.TotalPrice != null);
            return cart;
        }

        /// <summary>
        /// The local store holding the current branch and the cart lines.
        /// </summary>
        static ISecurityTokenDataStore Store() => Resolve<ISecurityTokenDataStore>();

        /// <summary>Selects the Menu tab as a tap on it does, and waits for the page it leads to.</summary>
        static T OpenMenuTab<T>() where T : class
        {
            // After sign-in the main page is expected to be the tab page.
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children.First(c => c.Title == AppResources.Menu);
            return WaitFor<T>();
        }

        /// <summary>The app's stored module list as the server gave it, less the named modules.</summary>
        static void SetModulesWithout(params string[] modules)
        {
            var settings = Resolve<IApplicationDataStore>();
            // Except drops every named module, and any duplicates, before saving. Wait makes sure
            // the save is done before the next step reads the settings.
            settings.SaveSettings(settings.GetSettings().Result.Except(modules).ToList()).Wait();
        }

        /// <summary>Opens a product, sets its quantity with + and - and taps "Add to cart".</summary>
        static void AddToCart(BranchDetailsPageModel menu, string name, int quantity)
        {
            var detail = OpenProduct(menu, name);
            Until(() => detail.Product.CanBook);
            // Quantity starts at 1 for a new product or at the cart quantity for one already in
            // the cart, so either loop may run.
            while (detail.Quantity < quantity)
            {
                detail.AddQuantityCommand.Execute(null);
            }
            while (detail.Quantity > quantity)
            {
                detail.DeductQuantityCommand.Execute(null);
            }
            detail.BookingCommand.Execute(null);
            // Booking a product returns to the menu page.
            WaitFor<BranchDetailsPageModel>();
        }

        /// <summary>Opens the Menu tab, picks the branch and waits for its products.</summary>
        static BranchDetailsPageModel OpenMenu(string branch)
        {
            OpenMenuTab<BranchListPageModel>();
            var menu = PickBranch(branch);
            // Waiting for products keeps callers from searching an empty menu.
            Until(() => menu.ProductGroups.Count > 0);
            return menu;
        }

        /// <summary>Taps a product (or service) on the menu and waits for its detail page.</summary>
        static ProductDetailPageModel OpenProduct(BranchDetailsPageModel menu, string name)
        {
            // Products are searched first, then services. A name found in neither list makes First
            // throw.
            var product = menu.ProductGroups.SelectMany(g => g).FirstOrDefault(p => p.Name == name);
            if (product != null)
            {
                menu.SelectedProduct = product;
                menu.SelectProductCommand.Execute(null);
            }
            else
            {
                menu.SelectedService = menu.ServiceGroups.SelectMany(g => g).First(p => p.Name == name);
                menu.SelectServiceCommand.Execute(null);
            }
            var detail = WaitFor<ProductDetailPageModel>();
            // Waits until the detail page shows the tapped item and not an earlier one.
            Until(() => detail.Product?.Name == name);
            return detail;
        }

        /// <summary>Taps a branch on the branch list and waits for the menu.</summary>
        static BranchDetailsPageModel PickBranch(string name)
        {
            var list = WaitFor<BranchListPageModel>();
            // Setting the page's SelectedItem acts as a tap on the branch list.
            Until(() => list.Shops.Any(x => x.ShopName == name));
            ((BranchListPage)Shown)._branchCollection.SelectedItem = list.Shops.First(x => x.ShopName == name);
            return WaitFor<BranchDetailsPageModel>();
        }
    }
}
