/*
 * Builds the page's layout in code: a logo above a swipeable two-tab view, each tab holding a
 * grouped, single-selection list bound by name to the binding context's appointments, selection
 * command and selected item. Group headers and items come from loader objects given the chain of
 * parent views, and each list gets its own empty view.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Plugin.Calendar.Models;
using Xam.Plugin.TabView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.RetailAdmin
{
    public partial class AppointmentManagerPage : ContentPage
    {
        private TabViewControl tabView;

        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = (Color)FindAppResource("MyBackgroundColor");

            var rootLayout = new StackLayout();

            var logo = new Image
            {
                Source = (string)FindAppResource("AppLogo"),
                HeightRequest = 30,
                WidthRequest = 300,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            rootLayout.Children.Add(logo);

            tabView = new TabViewControl();
            tabView.SetValue(TabViewControl.HeaderBackgroundColorProperty, Color.Transparent);
            tabView.HeaderSelectionUnderlineColor = (Color)FindAppResource("MyButtonColor");
            tabView.HeaderTabTextColor = (Color)FindAppResource("MyButtonColor");
            tabView.SetValue(TabViewControl.HeaderTabTextFontFamilyProperty, "BoldSFProDisplay");
            tabView.HorizontalOptions = LayoutOptions.FillAndExpand;
            tabView.SetValue(TabViewControl.IsSwipeEnabledProperty, true);
            tabView.VerticalOptions = LayoutOptions.FillAndExpand;
            tabView.SetValue(TabViewControl.HeaderTabTextFontSizeProperty, 15d);
            tabView.SetValue(TabViewControl.HeaderSelectionUnderlineThicknessProperty, 5d);
            tabView.SetValue(TabViewControl.TabSizeOptionProperty, new GridLength(1, GridUnitType.Star));
            tabView.Margin = new Thickness(0, 10, 0, 0);

            // Appointment requests tab
            var requestTab = new TabItem { HeaderText = "Appointment Request" };
            var requestList = new CollectionView { IsGrouped = true };
            requestList.SetBinding(ItemsView.ItemsSourceProperty, "RequestAppointments");
            requestList.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, "SelectRequestCommand");
            requestList.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedRequest");
            requestList.SelectionMode = SelectionMode.Single;

            var requestHeaderTemplate = new DataTemplate();
            var requestHeaderLoader = new RequestGroupHeaderTemplate
            {
                parentValues = new object[] { requestHeaderTemplate, requestList, requestTab, tabView, rootLayout, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)requestHeaderTemplate).LoadTemplate = requestHeaderLoader.LoadDataTemplate;
            requestList.GroupHeaderTemplate = requestHeaderTemplate;

            var requestItemTemplate = new DataTemplate();
            var requestItemLoader = new RequestItemTemplate
            {
                parentValues = new object[] { requestItemTemplate, requestList, requestTab, tabView, rootLayout, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)requestItemTemplate).LoadTemplate = requestItemLoader.LoadDataTemplate;
            requestList.ItemTemplate = requestItemTemplate;

            requestList.EmptyView = CreateEmptyView();
            requestTab.Content = requestList;
            tabView.ItemSource.Add(requestTab);

            // Approved appointments tab
            var approvedTab = new TabItem { HeaderText = "Approved Request" };
            var approvedList = new CollectionView { IsGrouped = true };
            approvedList.SetBinding(ItemsView.ItemsSourceProperty, "ApprovedAppointments");
            approvedList.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, "SelectApprovedCommand");
            approvedList.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedApproved");
            approvedList.SelectionMode = SelectionMode.Single;

            var approvedHeaderTemplate = new DataTemplate();
            var approvedHeaderLoader = new ApprovedGroupHeaderTemplate
            {
                parentValues = new object[] { approvedHeaderTemplate, approvedList, approvedTab, tabView, rootLayout, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)approvedHeaderTemplate).LoadTemplate = approvedHeaderLoader.LoadDataTemplate;
            approvedList.GroupHeaderTemplate = approvedHeaderTemplate;

            var approvedItemTemplate = new DataTemplate();
            var approvedItemLoader = new ApprovedItemTemplate
            {
                parentValues = new object[] { approvedItemTemplate, approvedList, approvedTab, tabView, rootLayout, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)approvedItemTemplate).LoadTemplate = approvedItemLoader.LoadDataTemplate;
            approvedList.ItemTemplate = approvedItemTemplate;

            approvedList.EmptyView = CreateEmptyView();
            approvedTab.Content = approvedList;
            tabView.ItemSource.Add(approvedTab);

            rootLayout.Children.Add(tabView);
            Content = rootLayout;
        }

        /// <summary>
        /// Called once per list, so each list gets a separate view instance.
        /// </summary>
        private static View CreateEmptyView()
        {
            var emptyImage = new Image
            {
                HeightRequest = 100,
                WidthRequest = 100,
                Source = "ic_empty_approve"
            };

            var centerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            centerLayout.Children.Add(emptyImage);

            // The outer layout fills the list's height, so the inner layout can centre the image
            // vertically.
            var emptyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            emptyLayout.Children.Add(centerLayout);
            return emptyLayout;
        }
    }
}
