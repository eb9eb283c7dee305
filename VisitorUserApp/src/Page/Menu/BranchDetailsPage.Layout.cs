/*
 * Builds the branch menu page in code: a header with branch picker, cart, category filter and
 * search bar above two tabs of grouped product and service lists, all bound by property name.
 */
using System;
using System.ComponentModel;
using VisitorUserApp.CustomControl;
using VisitorUserApp.Effects;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Menu
{
    public partial class BranchDetailsPage : ContentPage
    {
        private TabViewControl tabView;
        private CollectionView ProductCollectionView;
        private CollectionView ServicesCollectionView;
        /// <summary>
        /// Spans both filter columns but starts at TranslationX 2000, so it stays offscreen until
        /// moved.
        /// </summary>
        private Grid entrySearch;
        private CustomEntry entryInput;

        private void InitializeComponent()
        {
            On<iOS>().SetUseSafeArea(true);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Resource<Color>("MyBackgroundColor");

            var rootLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 3
            };

            var headerLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };

            // Branch selector and cart
            var topBar = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions = { new RowDefinition { Height = 60 } },
                Padding = new Thickness(15, 0, 10, 0)
            };

            var branchLayout = new StackLayout
            {
                Spacing = 15,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(branchLayout, 0);
            var branchTap = new TapGestureRecognizer();
            branchTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectBranchCommand");
            branchLayout.GestureRecognizers.Add(branchTap);

            var pinImage = new Image
            {
                Source = "ic_pin",
                HeightRequest = 25,
                WidthRequest = 25,
                VerticalOptions = LayoutOptions.Center
            };
            pinImage.Effects.Add(new TintImage { TintColor = Resource<Color>("MyTextColor") });
            branchLayout.Children.Add(pinImage);

            var shopNameLabel = new Label
            {
                FontSize = 16,
                TextColor = Resource<Color>("MyTextColor"),
                VerticalOptions = LayoutOptions.Center
            };
            shopNameLabel.SetBinding(Label.TextProperty, "ShopModel.ShopName");
            branchLayout.Children.Add(shopNameLabel);
            topBar.Children.Add(branchLayout);

            var cartGrid = new Grid { VerticalOptions = LayoutOptions.Start };
            Grid.SetColumn(cartGrid, 1);
            cartGrid.SetBinding(IsVisibleProperty, "CartShow");
            var cartTap = new TapGestureRecognizer();
            cartTap.SetBinding(TapGestureRecognizer.CommandProperty, "ViewCartCommand");
            cartGrid.GestureRecognizers.Add(cartTap);

            var cartFrame = new Frame
            {
                Padding = 2,
                Margin = 7,
                BackgroundColor = Resource<Color>("MyGridColor"),
                CornerRadius = 4,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 40,
                WidthRequest = 40,
                HasShadow = Device.RuntimePlatform == Device.Android
            };
            var cartImage = new Image
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Source = "ic_cart",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            cartImage.Effects.Add(new TintImage { TintColor = Resource<Color>("MyButtonColor") });
            cartFrame.Content = cartImage;
            cartGrid.Children.Add(cartFrame);

            var cartBadge = new Ellipse
            {
                Fill = new SolidColorBrush(Color.Red),
                HeightRequest = 15,
                WidthRequest = 15,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End
            };
            cartBadge.SetBinding(IsVisibleProperty, "CartButtonVisibility");
            cartGrid.Children.Add(cartBadge);
            topBar.Children.Add(cartGrid);
            headerLayout.Children.Add(topBar);

            var divider = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Resource<Color>("MyLineColor")
            };
            headerLayout.Children.Add(divider);

            // Category filter and search
            var filterGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var categoryLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Resource<Color>("MyGridColor"),
                Margin = new Thickness(10, 5, 5, 5),
                Padding = 15
            };
            Grid.SetColumn(categoryLayout, 0);
            Grid.SetRow(categoryLayout, 0);
            var categoryTap = new TapGestureRecognizer();
            categoryTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowCategoryCommand");
            categoryLayout.GestureRecognizers.Add(categoryTap);

            var categoryLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                TextColor = Resource<Color>("MyButtonColor")
            };
            categoryLabel.SetBinding(Label.TextProperty, "SelectedCategory");
            categoryLayout.Children.Add(categoryLabel);

            var arrowImage = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 15,
                WidthRequest = 15,
                Source = "ic_arrow_down",
                VerticalOptions = LayoutOptions.Center
            };
            arrowImage.Effects.Add(new TintImage { TintColor = Resource<Color>("MyButtonColor") });
            categoryLayout.Children.Add(arrowImage);
            filterGrid.Children.Add(categoryLayout);

            var searchFrame = new Frame
            {
                Padding = 0,
                Margin = new Thickness(0, 5, 10, 5),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 4,
                HasShadow = Device.RuntimePlatform == Device.Android
            };
            Grid.SetColumn(searchFrame, 1);
            Grid.SetRow(searchFrame, 0);
            var searchButton = new ContentView
            {
                BackgroundColor = Resource<Color>("MyGridColor"),
                WidthRequest = 50,
                HeightRequest = 50
            };
            var searchTap = new TapGestureRecognizer();
            searchTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenSearchCommand");
            searchButton.GestureRecognizers.Add(searchTap);
            var searchImage = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                Source = "ic_search_black",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            searchImage.Effects.Add(new TintImage { TintColor = Resource<Color>("MyButtonColor") });
            searchButton.Content = searchImage;
            searchFrame.Content = searchButton;
            filterGrid.Children.Add(searchFrame);

            entrySearch = new Grid
            {
                Margin = new Thickness(10, 0, 10, 0),
                TranslationX = 2000,
                BackgroundColor = Resource<Color>("MyGridColor")
            };
            Grid.SetRow(entrySearch, 0);
            Grid.SetColumnSpan(entrySearch, 2);

            entryInput = new CustomEntry
            {
                BackgroundColor = Resource<Color>("MyGridColor"),
                TextColor = Resource<Color>("MyButtonColor"),
                Margin = new Thickness(35, 0, 30, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 18
            };
            entryInput.SetBinding(Xamarin.Forms.Entry.TextProperty, "SearchText");
            entryInput.TextChanged += CustomEntry_TextChanged;
            entrySearch.Children.Add(entryInput);

            var searchRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 10, 0)
            };
            var searchIcon = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                Source = "ic_search_black",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            searchIcon.Effects.Add(new TintImage { TintColor = Resource<Color>("MyButtonColor") });
            searchRow.Children.Add(searchIcon);

            var closeSearchButton = new ContentView
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 30
            };
            var closeSearchTap = new TapGestureRecognizer();
            closeSearchTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenSearchCommand");
            closeSearchButton.GestureRecognizers.Add(closeSearchTap);
            var closeImage = new Image
            {
                HeightRequest = 15,
                WidthRequest = 15,
                Source = "ic_cross_black",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            closeImage.Effects.Add(new TintImage { TintColor = Resource<Color>("MyButtonColor") });
            closeSearchButton.Content = closeImage;
            searchRow.Children.Add(closeSearchButton);
            entrySearch.Children.Add(searchRow);
            filterGrid.Children.Add(entrySearch);
            headerLayout.Children.Add(filterGrid);
            rootLayout.Children.Add(headerLayout);

            // Product and service tabs
            tabView = new TabViewControl
            {
                HeaderSelectionUnderlineColor = Resource<Color>("MyButtonColor"),
                HeaderTabTextColor = Resource<Color>("MyButtonColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            tabView.SetValue(TabViewControl.HeaderBackgroundColorProperty, Color.Transparent);
            tabView.PositionChanged += tabView_PositionChanged;
            tabView.SetValue(TabViewControl.HeaderTabTextFontFamilyProperty, "BoldSFProDisplay");
            tabView.SetValue(TabViewControl.IsSwipeEnabledProperty, true);
            tabView.SetValue(TabViewControl.HeaderTabTextFontSizeProperty, 17d);
            tabView.SetValue(TabViewControl.HeaderSelectionUnderlineThicknessProperty, 6d);
            tabView.SetValue(TabViewControl.TabSizeOptionProperty, GridLength.Star);
            tabView.SetBinding(TabViewControl.SelectedTabIndexProperty, "SelectedTabIndex");

            var productTab = new TabItem
            {
                HeaderText = Resource<string>("MenuFirstTab"),
                HeaderIconSize = 1
            };
            var productGrid = new Grid();
            var productTabLabel = new Label();
            productTabLabel.SetDynamicResource(Label.TextProperty, "MenuFirstTab");
            productGrid.Children.Add(productTabLabel);

            ProductCollectionView = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                IsGrouped = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 0 }
            };
            ProductCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "ProductGroups");
            ProductCollectionView.Scrolled += ProductCollectionView_Scrolled;
            ProductCollectionView.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, "SelectProductCommand");
            ProductCollectionView.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedProduct");

            var productGroupHeaderTemplate = new DataTemplate();
            ((IDataTemplate)productGroupHeaderTemplate).LoadTemplate = new CategoryCellTemplate
            {
                parentValues = new object[] { productGroupHeaderTemplate, ProductCollectionView, productGrid, productTab, tabView, rootLayout, this },
                root = this
            }.LoadDataTemplate;
            ProductCollectionView.GroupHeaderTemplate = productGroupHeaderTemplate;

            var productGroupFooterTemplate = new DataTemplate();
            ((IDataTemplate)productGroupFooterTemplate).LoadTemplate = new SeparatorTemplate
            {
                parentValues = new object[] { productGroupFooterTemplate, ProductCollectionView, productGrid, productTab, tabView, rootLayout, this },
                root = this
            }.LoadDataTemplate;
            ProductCollectionView.GroupFooterTemplate = productGroupFooterTemplate;

            var productItemTemplate = new DataTemplate();
            ((IDataTemplate)productItemTemplate).LoadTemplate = new TemplateScope
            {
                parentValues = new object[] { productItemTemplate, ProductCollectionView, productGrid, productTab, tabView, rootLayout, this },
                root = this
            }.LoadDataTemplate;
            ProductCollectionView.ItemTemplate = productItemTemplate;

            var productEmptyLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            productEmptyLayout.Children.Add(new Label
            {
                TextColor = Resource<Color>("MyTextColor"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = ComingSoonText()
            });
            ProductCollectionView.EmptyView = productEmptyLayout;
            ProductCollectionView.Footer = new BoxView { HeightRequest = 100 };
            productGrid.Children.Add(ProductCollectionView);
            productTab.SetValue(TabItem.ContentProperty, productGrid);
            tabView.ItemSource.Add(productTab);

            var servicesTab = new TabItem
            {
                HeaderText = Resource<string>("MenuSecondTab"),
                HeaderIconSize = 2
            };

            ServicesCollectionView = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                IsGrouped = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 0 }
            };
            ServicesCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "ServiceGroups");
            ServicesCollectionView.Scrolled += ServicesCollectionView_Scrolled;
            ServicesCollectionView.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, "SelectServiceCommand");
            ServicesCollectionView.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedService");

            var serviceGroupHeaderTemplate = new DataTemplate();
            ((IDataTemplate)serviceGroupHeaderTemplate).LoadTemplate = new CategoryCellTemplate
            {
                parentValues = new object[] { serviceGroupHeaderTemplate, ServicesCollectionView, servicesTab, tabView, rootLayout, this },
                root = this
            }.LoadDataTemplate;
            ServicesCollectionView.GroupHeaderTemplate = serviceGroupHeaderTemplate;

            var serviceGroupFooterTemplate = new DataTemplate();
            ((IDataTemplate)serviceGroupFooterTemplate).LoadTemplate = new SeparatorTemplate
            {
                parentValues = new object[] { serviceGroupFooterTemplate, ServicesCollectionView, servicesTab, tabView, rootLayout, this },
                root = this
            }.LoadDataTemplate;
            ServicesCollectionView.GroupFooterTemplate = serviceGroupFooterTemplate;

            var serviceItemTemplate = new DataTemplate();
            ((IDataTemplate)serviceItemTemplate).LoadTemplate = new TemplateScope
            {
                parentValues = new object[] { serviceItemTemplate, ServicesCollectionView, servicesTab, tabView, rootLayout, this },
                root = this
            }.LoadDataTemplate;
            ServicesCollectionView.ItemTemplate = serviceItemTemplate;

            var servicesEmptyLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            servicesEmptyLayout.Children.Add(new Label
            {
                TextColor = Resource<Color>("MyTextColor"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = ComingSoonText()
            });
            ServicesCollectionView.EmptyView = servicesEmptyLayout;
            ServicesCollectionView.Footer = new BoxView { HeightRequest = 100 };
            servicesTab.SetValue(TabItem.ContentProperty, ServicesCollectionView);
            tabView.ItemSource.Add(servicesTab);

            rootLayout.Children.Add(tabView);
            Content = rootLayout;

            FormattedString ComingSoonText()
            {
                var text = new FormattedString();
                text.Spans.Add(new Span { Text = Translate("NotAvailableNow") });
                text.Spans.Add(new Span { Text = "\n" });
                text.Spans.Add(new Span { Text = Translate("ComingSoon") });
                return text;
            }

            string Translate(string key)
            {
                return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }

            T Resource<T>(string key)
            {
                if (Resources != null && Resources.TryGetValue(key, out var value))
                    return (T)value;
                if (Xamarin.Forms.Application.Current?.Resources != null
                    && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
                    return (T)value;
                return default(T);
            }
        }
    }
}
