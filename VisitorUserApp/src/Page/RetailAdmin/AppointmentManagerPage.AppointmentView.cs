using FFImageLoading.Forms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.RetailAdmin
{
    public partial class AppointmentManagerPage : ContentPage
    {
        /// <summary>
        /// One shared template for every appointment row, built by code instead of XAML.
        /// </summary>
        private static readonly DataTemplate AppointmentTemplate = new DataTemplate(CreateAppointmentView);

        // This constructor and AppointmentManagerTapped below belong to another program's page of
        // the same name (its passcode screen, API client and labels); they stay out of this build.
#if OTHER_PROGRAM
        public AppointmentManagerPage()
        {
            InitializeComponent();

            #region Language
            header.Text = EnglishLanguage.Language.AppointmentMgtHeading;
            subheader.Text = EnglishLanguage.Language.AppointmentMgtSubheading;
            #endregion

            // Heights come from the shared page sizing helper, so these rows scale with the screen
            // size instead of using fixed pixels.
            header.HeightRequest = PageSize.GetContentLayoutHeight(0);
            subheader.HeightRequest = PageSize.GetContentLayoutHeight(19);
            AppointmentTiming.HeightRequest = PageSize.GetContentLayoutHeight(15);
            noti.HeightRequest = PageSize.GetContentLayoutHeight(9.75);
            all.HeightRequest = PageSize.GetContentLayoutHeight(8.8);
        }
#endif

        /// <summary>
        /// Builds a single row: a start time header, then a three-row grid holding the photo and
        /// details, the cancel button, and the assigned staff, followed by a one-unit separator.
        /// Every value comes from a binding, so the row shows nothing until a binding context is
        /// set.
        /// </summary>
        private static View CreateAppointmentView()
        {
            var root = new StackLayout { Spacing = 0 };

            #region Start time header
            var startTime = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = (Color)FindAppResource("MyTextColor"),
                Margin = new Thickness(0, 0, 10, 0),
            };
            // The 12-hour format with an AM/PM marker; for example, a start time of 14:05 shows as
            // "02:05 PM".
            startTime.SetBinding(Label.TextProperty, "StartTime", stringFormat: "{0:hh:mm tt}");

            var startTimeView = new ContentView
            {
                BackgroundColor = (Color)FindAppResource("MyLineColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 5, 0, 0),
                Content = startTime,
            };
            root.Children.Add(startTimeView);
            #endregion

            var grid = new Grid
            {
                BackgroundColor = (Color)FindAppResource("MyLineColor"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                Padding = new Thickness(10, 0, 10, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            #region Customer photo
            var photo = new Image
            {
                HeightRequest = 60,
                WidthRequest = 60,
                Aspect = Aspect.AspectFill,
            };
            photo.SetBinding(Image.SourceProperty, "CustomerPhotoUrl");

            var photoFrame = new Frame
            {
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = Device.RuntimePlatform == Device.Android ? 100f : Device.RuntimePlatform == Device.iOS ? 30f : 0f,
                HasShadow = Device.RuntimePlatform == Device.Android,
                Content = photo,
            };
            Grid.SetColumn(photoFrame, 0);
            grid.Children.Add(photoFrame);
            #endregion

            #region Appointment details
            var details = new StackLayout
            {
                Margin = new Thickness(10, 0, 0, 0),
                Spacing = 0,
            };
            Grid.SetColumn(details, 1);

            var customerName = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = (Color)FindAppResource("MyButtonColor"),
            };
            customerName.SetBinding(Label.TextProperty, "CustomerName");
            details.Children.Add(customerName);

            var servicesLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var services = new Label
            {
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 15,
            };
            services.SetBinding(Label.TextProperty, "ServicesOrdered");
            servicesLayout.Children.Add(services);
            details.Children.Add(servicesLayout);

            var locationLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var location = new Label
            {
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 15,
            };
            location.SetBinding(Label.TextProperty, "Location");
            locationLayout.Children.Add(location);
            details.Children.Add(locationLayout);

            var remarksCaption = new Label
            {
                Text = "Remarks:",
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 15,
            };
            // The caption and the remark text both follow the same flag, so they are always shown
            // or hidden together.
            remarksCaption.SetBinding(VisualElement.IsVisibleProperty, "RemarkVisibility");
            details.Children.Add(remarksCaption);

            var remarks = new Label
            {
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 15,
            };
            remarks.SetBinding(Label.TextProperty, "Remarks");
            remarks.SetBinding(VisualElement.IsVisibleProperty, "RemarkVisibility");
            details.Children.Add(remarks);

            grid.Children.Add(details);
            #endregion

            #region Cancel button
            var cancelButton = new Button
            {
                Text = "Cancel",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 8,
                Margin = new Thickness(0, 15, 0, 0),
                TextColor = (Color)FindAppResource("MyButtonColor"),
                BackgroundColor = (Color)FindAppResource("MyButtonTextColor"),
            };
            cancelButton.SetBinding(Button.CommandProperty, "DeclineCommand");
            // Spans both columns so the button runs under the photo as well as the details.
            Grid.SetColumnSpan(cancelButton, 2);
            Grid.SetRow(cancelButton, 1);
            grid.Children.Add(cancelButton);
            #endregion

            #region Assigned staff
            var staffLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
            };
            Grid.SetRow(staffLayout, 2);
            Grid.SetColumnSpan(staffLayout, 2);

            var staffCaption = new Label
            {
                Text = "Assigned to: ",
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 13,
            };
            staffLayout.Children.Add(staffCaption);

            var staffName = new Label
            {
                TextColor = (Color)FindAppResource("MyTextColor"),
                FontSize = 13,
            };
            // A path through Staff, so the name stays empty while Staff is null.
            staffName.SetBinding(Label.TextProperty, "Staff.Name");
            staffLayout.Children.Add(staffName);

            grid.Children.Add(staffLayout);
            #endregion

            root.Children.Add(grid);

            var separator = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)FindAppResource("MyButtonTextColor"),
                VerticalOptions = LayoutOptions.Start,
            };
            root.Children.Add(separator);

            return root;
        }

#if OTHER_PROGRAM
        private async void AppointmentManagerTapped(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (!VerifyPasscode.IsPasscodeVerified)
                {
                    // Without a verified passcode the list is never fetched; the page name is
                    // passed so the passcode screen can tell which page sent it.
                    await Navigation.PushAsync(new VerifyPasscodePage(nameof(AppointmentManagerPage)));
                }
                else
                {
                    pendingSlot.Children.Clear();
                    Scanning.IsRunning = true;

                    // Starts a fresh load each time the page is tapped; the old entries are
                    // removed first so a second tap does not append a duplicate list below the
                    // previous one.
                    var result = await _apiService.GetAppointment(Cache.provider_id);
                    decimal totalAmout = 0;

                    if (result.Success && result.Response.HasContent())
                    {
                        var payload = result.Response.Parse<List<ListAppointment>>();

                        // Entries are added in ascending start time, so the list reads earliest
                        // first regardless of the order the response arrives in.
                        foreach (var data in payload.OrderBy(cw => cw.StartTime))
                        {
                            // Only entries whose status is exactly "Pending" are shown; any other
                            // status, including a differently cased one, is skipped. A zero amount
                            // is still listed but adds nothing to the total.
                            if (data.TotalAmount != 0 && data.Status == "Pending")
                            {
                                #region Design of the appointment display after lading and scanning
                                pendingSlot.Children.Add(AppointStackLayout(data));
                                #endregion

                                // Example: two pending entries of 12.50 and 7.25 give a total of
                                // 19.75, which is shown as "19.75" after the service fee caption.
                                decimal amount = (decimal)data.TotalAmount;
                                totalAmout += amount;
                            }
                            else if (data.Status == "Pending")
                            {
                                #region Design of the appointment display after lading and scanning
                                pendingSlot.Children.Add(AppointStackLayout(data));
                                #endregion
                            }
                        }
                        // The total is written only when the call succeeded with content; on
                        // failure the label keeps whatever text it held before.
                        noti.Text = lblServiceFee.Text + totalAmout.ToString("0.00");
                    }

                    // This runs after both the success and failure paths, so an empty response, a
                    // failed call or a list with no pending entries all end with the empty-slot
                    // message.
                    if (pendingSlot.Children.Count == 0)
                    {
                        #region Label showing the slot is empty
                        Label pending = new Label
                        {
                            Text = lblCurrentSlotIsEmpty.Text,
                            TextColor = (Color)FindAppResource("MyTextColor"),
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            Margin = new Thickness(0, 10, 0, 0),
                        };
                        pendingSlot.Children.Add(pending);
                        #endregion
                    }

                    // The spinner is stopped only on this path; if the call or parsing throws, it
                    // keeps running and the button is not re-enabled.
                    Scanning.IsRunning = false;

                    rotateButton.IsEnabled = true;
                }
            }
            else
            {
                // Offline taps only show a two-second toast; the existing list and total are left
                // unchanged.
                await DisplayToast(lblOffline.Text, 2000, ToastPosition.Bottom);
            }
        }
#endif
    }
}
