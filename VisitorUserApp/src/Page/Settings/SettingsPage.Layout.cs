/*
 * Builds the settings page's whole visual tree in code: a membership card, a lucky-draw banner, a
 * card of tappable menu rows and a footer, stacked inside a scroll view. Text, visibility and taps
 * bind by path to the page's binding context. Colors come from application resources and labels
 * from TranslateExtension. Small static helpers build the repeated rows, separators and tap
 * recognizers.
 */
using FFImageLoading.Forms;
using Lottie.Forms;
using VisitorUserApp.Effects;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Settings
{
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Sits in the left column (2* of 3*) of the card's middle row, while the badge overlays
        /// the card's right edge.
        /// </summary>
        private StackLayout MembercardContent;

        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = GetResource<Color>("MyBackgroundColor");
            Xamarin.Forms.NavigationPage.SetHasBackButton(this, false);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            var memberCardBackground = new PancakeView
            {
                BackgroundColor = Color.Transparent,
                CornerRadius = new CornerRadius(10),
                Content = new CachedImage
                {
                    Source = "bg_member",
                    IsVisible = true,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.Fill
                }
            };

            var memberBadge = new CachedImage
            {
                Source = "ic_member_badge",
                IsVisible = true,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 80,
                HeightRequest = 80,
                Margin = new Thickness(0, 0, 35, 0)
            };

            var headerLabel = new Label
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                FontFamily = "BoldSFProDisplay",
                TextColor = GetResource<Color>("MyBackgroundColor"),
                FontSize = 20
            };
            headerLabel.SetBinding(Label.TextProperty, "HeaderText");

            MembercardContent = new StackLayout
            {
                StyleId = "MembercardContent",
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var memberContentGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            Grid.SetRow(memberContentGrid, 1);
            memberContentGrid.Children.Add(MembercardContent);

            var bottomLabel = new Label
            {
                FontFamily = "BoldSFProDisplay",
                TextDecorations = TextDecorations.Underline,
                TextColor = GetResource<Color>("MyBackgroundColor"),
                FontSize = 13
            };
            bottomLabel.SetBinding(Label.TextProperty, "BottomText");

            var chevronImage = new Image
            {
                Source = "ic_cheverot_white",
                IsVisible = true,
                HeightRequest = 10,
                WidthRequest = 5
            };
            chevronImage.Effects.Add(new TintImage { TintColor = GetResource<Color>("MyBackgroundColor") });

            var bottomRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0, 0, 0, 5),
                Children = { bottomLabel, chevronImage }
            };
            Grid.SetRow(bottomRow, 2);

            var memberCardLayout = new Grid
            {
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(3, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };
            memberCardLayout.Children.Add(headerLabel);
            memberCardLayout.Children.Add(memberContentGrid);
            memberCardLayout.Children.Add(bottomRow);

            var memberCard = new Grid();
            memberCard.GestureRecognizers.Add(CreateTap("ViewAllBenefitsCommand"));
            memberCard.Children.Add(memberCardBackground);
            memberCard.Children.Add(memberBadge);
            memberCard.Children.Add(memberCardLayout);

            var freebiesLabel = new Label
            {
                TextDecorations = TextDecorations.Underline,
                Text = "Claim Freebies Now",
                FontSize = 15,
                TextColor = GetResource<Color>("MyButtonColor"),
                FontFamily = "RegularSFProDisplay",
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var freebiesLayout = new StackLayout { Children = { freebiesLabel } };
            freebiesLayout.SetBinding(VisualElement.IsVisibleProperty, "IsFreebiesValidToClaim");
            freebiesLayout.GestureRecognizers.Add(CreateTap("GoFreebiesListPage"));

            var membershipLayout = new StackLayout { Children = { memberCard, freebiesLayout } };
            membershipLayout.SetBinding(VisualElement.IsVisibleProperty, "HasMembershipModule");

            var luckyDrawLabel = new Label
            {
                Text = Translate("SpinAndWin"),
                FontSize = 16,
                TextColor = GetResource<Color>("MyTextColor"),
                FontFamily = "BoldPoppins",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var luckyDrawAnimation = new AnimationView
            {
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            luckyDrawAnimation.SetBinding(AnimationView.CommandProperty, "GoLuckyDrawCommand");
            luckyDrawAnimation.SetValue(AnimationView.AnimationProperty, GetResource<object>("LuckyDrawImage"));
            luckyDrawAnimation.SetValue(AnimationView.AnimationSourceProperty, AnimationSource.AssetOrBundle);
            luckyDrawAnimation.SetValue(AnimationView.AutoPlayProperty, true);
            luckyDrawAnimation.SetValue(AnimationView.RepeatModeProperty, RepeatMode.Reverse);

            var luckyDrawLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = GetResource<Color>("MyGridColor"),
                Padding = new Thickness(15, 10, 5, 10),
                Margin = new Thickness(0, 0, 0, 10),
                Children = { luckyDrawLabel, luckyDrawAnimation }
            };
            luckyDrawLayout.SetBinding(VisualElement.IsVisibleProperty, "LuckyDrawVisibility");
            luckyDrawLayout.GestureRecognizers.Add(CreateTap("GoLuckyDrawCommand"));

            var logoutLabel = CreateMenuLabel("Logout");
            logoutLabel.HorizontalOptions = LayoutOptions.StartAndExpand;

            var versionLabel = new Label
            {
                FontSize = 12,
                TextColor = GetResource<Color>("MyTextColor"),
                FontFamily = "BoldPoppins",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            versionLabel.SetBinding(Label.TextProperty, "VersionNumber");

            var menuLayout = new StackLayout
            {
                Children =
                {
                    CreateMenuItem("GoProfilePageCommand", CreateMenuLabel("Profile")),
                    CreateSeparator(),
                    CreateMenuItem("GoMyVoucherCommand", CreateMenuLabel("MyVoucher")),
                    CreateSeparator(),
                    CreateMenuItem("ShareFriendCommand", CreateMenuLabel("ShareWithFriends")),
                    CreateSeparator(),
                    CreateMenuItem("GoTermAndServiceCommand", CreateMenuLabel("TermsAndServices")),
                    CreateSeparator(),
                    CreateMenuItem("GoContactUsCommand", CreateMenuLabel("ContactUs")),
                    CreateSeparator(),
                    CreateMenuItem("DeleteAccountCommand", CreateMenuLabel("DeleteAccount")),
                    CreateSeparator(),
                    CreateMenuItem("LogOutCommand", logoutLabel, versionLabel)
                }
            };

            var menuCard = new PancakeView
            {
                BackgroundColor = GetResource<Color>("MyGridColor"),
                Padding = new Thickness(0, 5, 0, 5),
                CornerRadius = new CornerRadius(5),
                Content = menuLayout
            };

            var poweredByLabel = new Label
            {
                Text = "POWERED BY",
                TextColor = GetResource<Color>("MyTextColor"),
                HorizontalOptions = LayoutOptions.Center
            };

            var trademarkImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                Source = "ic_trademark",
                HeightRequest = 40,
                WidthRequest = 120,
                VerticalOptions = LayoutOptions.Start
            };
            trademarkImage.Effects.Add(new TintImage { TintColor = GetResource<Color>("MyTextColor") });

            var poweredByLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
                Spacing = 0,
                Children = { poweredByLabel, trademarkImage }
            };

            var rootLayout = new StackLayout
            {
                Padding = new Thickness(15, 25, 15, 0),
                Children = { membershipLayout, luckyDrawLayout, menuCard, poweredByLayout }
            };

            Content = new ScrollView { Content = rootLayout };
        }

        private static T GetResource<T>(string key)
        {
            // Searches the theme merged into the application resources too; throws
            // InvalidCastException if the stored value is not T.
            Application.Current.Resources.TryGetValue(key, out var value);
            // A missing key leaves value null, so unboxing to a value type such as Color throws.
            return (T)value;
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            // The path resolves against the binding context that the recognizer inherits from the
            // view it is added to.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        private static Label CreateMenuLabel(string textKey)
        {
            return new Label
            {
                Text = Translate(textKey),
                FontSize = 16,
                TextColor = GetResource<Color>("MyTextColor"),
                FontFamily = "BoldPoppins",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
        }

        private static StackLayout CreateMenuItem(string commandPath, params View[] children)
        {
            var item = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 10, 15, 10)
            };
            item.GestureRecognizers.Add(CreateTap(commandPath));
            foreach (var child in children)
            {
                item.Children.Add(child);
            }
            return item;
        }

        private static BoxView CreateSeparator()
        {
            return new BoxView
            {
                BackgroundColor = Color.FromHex("#6B6B6B"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }
    }
}
