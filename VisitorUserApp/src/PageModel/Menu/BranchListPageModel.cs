/*
 * Loads the company's branches, turns each into a shop item with today's opening status, and shows
 * them in a list that can be filtered by sub-industry using buttons built in code. When the view
 * appears with an empty list, GetShopCommand runs GetShopAsync, which fetches and name-sorts
 * branches, rebuilds the filter row, maps each branch, sets operating message and status, colours
 * the text and orders by status. AllShopsList keeps the full result while Shops holds what the
 * current filter shows; every filter tap replaces Shops with a subset of AllShopsList. Picking a
 * branch saves it through the security token store and pops this page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Page.Menu;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace VisitorUserApp.PageModel.Menu
{
    public class BranchListPageModel : BasePageModel
    {
        private readonly ICompanyService _companyService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        /// <summary>
        /// Full, unfiltered result of the last load; filter taps read from it, so it is only
        /// meaningful once GetShopAsync has finished.
        /// </summary>
        private List<ShopViewModel> allShopsList = new List<ShopViewModel>();

        public List<ShopViewModel> AllShopsList
        {
            get => allShopsList;
            set
            {
                if (Equals(AllShopsList, value))
                {
                    return;
                }

                allShopsList = value;
                RaisePropertyChanged(nameof(AllShopsList));
            }
        }

        /// <summary>
        /// The bound, visible set. Filters replace the whole collection rather than editing it, so
        /// the setter's property change is what refreshes the list.
        /// </summary>
        private ObservableCollection<ShopViewModel> shops = new ObservableCollection<ShopViewModel>();

        public ObservableCollection<ShopViewModel> Shops
        {
            get => shops;
            set
            {
                if (Equals(Shops, value))
                {
                    return;
                }

                shops = value;
                RaisePropertyChanged(nameof(Shops));
            }
        }

        private ICommand getShopCommand;
        public ICommand GetShopCommand
        {
            get => getShopCommand;
            set
            {
                if (Equals(getShopCommand, value))
                {
                    return;
                }

                getShopCommand = value;
                RaisePropertyChanged(nameof(GetShopCommand));
            }
        }

        ICommand goBranchCommand;
        public ICommand GoBranchDetailsPageCommand
        {
            get => goBranchCommand;
            set
            {
                if (Equals(goBranchCommand, value))
                {
                    return;
                }

                goBranchCommand = value;
                RaisePropertyChanged(nameof(GoBranchDetailsPageCommand));
            }
        }

        /// <summary>
        /// True only when the loaded branches have more than one distinct SubIndustryName, with
        /// null or empty counting as one value.
        /// </summary>
        private bool isIndustryFilterShow;

        public bool IsIndustryFilterShow
        {
            get
            {
                return isIndustryFilterShow;
            }
            set
            {
                if (isIndustryFilterShow != value)
                {
                    isIndustryFilterShow = value;
                    RaisePropertyChanged(nameof(IsIndustryFilterShow));
                }
            }
        }

        public BranchListPageModel
        (
            ICompanyService companyService,
            ISecurityTokenDataStore securityTokenDataStore
        )
        {
            _companyService = companyService;
            _securityTokenDataStore = securityTokenDataStore;
            // Command wraps the async methods, so Execute returns before the load or navigation
            // has finished.
            GetShopCommand = new Command(async () => await GetShopAsync());
            GoBranchDetailsPageCommand = new Command(async () => await GoBranchDetailsPageAsync());
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Loads only when nothing is shown, so coming back to the page keeps the list and the
            // chosen filter; a filter that left Shops empty also causes a reload here.
            if (Shops.Count <= 0)
            {
                GetShopCommand.Execute(null);
            }
        }

        private async Task GoBranchDetailsPageAsync()
        {
            // PressEnabled blocks repeated taps while saving and navigating; each early return
            // sets it back so the next tap still works.
            if (PressEnabled)
            {
                PressEnabled = false;
                var page = CurrentPage as BranchListPage;
                if (page == null)
                {
                    PressEnabled = true;
                    return;
                }
                if (page._branchCollection.SelectedItem == null)
                {
                    PressEnabled = true;
                    return;
                }
                var selectedBranch = page._branchCollection.SelectedItem as ShopViewModel;
                await _securityTokenDataStore.SaveBranchInfo(selectedBranch);
                // Selection is cleared after the pop so the same branch can be chosen again when
                // the page is reused.
                await CoreMethods.PopPageModel(false, true);
                page._branchCollection.SelectedItem = null;
                PressEnabled = true;
            }
        }

        private async Task GetShopAsync()
        {
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                // Cleared before the await so the old list disappears while the loading dialog is
                // shown.
                Shops.Clear();
                var shopList = new List<ShopViewModel>();
                var branchList = await _companyService.GetBranchesByCompany();
                if (branchList?.Count > 0)
                    branchList = branchList.OrderBy(x => x.Name).ToList();

                // Setup Industry Filter
                var industryList = branchList.Select(x => x.SubIndustryName).Distinct().ToList();
                // Example: names "Food", "Food", "Retail" give two distinct values, so the filter
                // row is shown.
                IsIndustryFilterShow = industryList.Count > 1;
                // Rebuilds the filter buttons on every load, resetting the selection to All.
                SetupIndustryFilter(industryList);

                foreach (var item in branchList)
                {
                    var shopItem = new ShopViewModel();
                    shopItem.ShopName = item.Name;
                    shopItem.Location = item.Address;
                    shopItem.BranchId = item.Id.ToString();
                    shopItem.Tagline = item.Tagline;
                    // Uses the hours entry for today's day of week; with no entry both From and To
                    // stay null, which SetOperatingMessage treats as temporarily closed.
                    shopItem.OperatingHoursFrom = item.OperationHours.FirstOrDefault(x => x.DayOfWeek == DateTime.Now.DayOfWeek)?.OpenTime;
                    shopItem.OperatingHoursTo = item.OperationHours.FirstOrDefault(x => x.DayOfWeek == DateTime.Now.DayOfWeek)?.CloseTime;
                    shopItem.LogoUrl = Utils.GetPhotoDomain() + item.LogoUrl;
                    shopItem.SubIndustryId = item.SubIndustryId;
                    shopItem.SubIndustryName = item.SubIndustryName;
                    shopList.Add(shopItem);
                }

                // Both helpers change the items in place and return the same list; the message
                // step runs first because the colours depend on the Status it sets.
                var temp = SetOperatingMessage(shopList);
                // OrderBy is stable, so branches with equal Status keep the alphabetical order
                // from the earlier sort.
                var data = SetTextColor(temp).OrderBy(x => x.Status).ToList();

                // AllShopsList and the new Shops collection hold the same item instances.
                Shops = new ObservableCollection<ShopViewModel>(data);
                AllShopsList = data;
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Adds an All button plus one button per industry name to the page's flex layout. Each
        /// button is a PancakeView holding a ContentView holding a Label, the nesting
        /// ResetIndustryFilterColor walks. Selected style is button colour behind button text
        /// colour; unselected is line colour behind button-colour text. All starts in the selected
        /// style.
        /// </summary>
        private void SetupIndustryFilter(List<string> industries)
        {
            var page = CurrentPage as BranchListPage;
            page._industryFlex.Children.Clear();

            // Add All Button
            var allCake = new PancakeView();
            allCake.BackgroundColor = Utils.GetMyButtonColor();
            allCake.CornerRadius = 20;
            allCake.Margin = 5;
            ContentView contentView = new ContentView()
            {
                Margin = 10
            };
            var all = new Label()
            {
                WidthRequest = 30,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "All",
                TextColor = Utils.GetMyButtonTextColor()
            };
            contentView.Content = all;
            // The tap is attached to the inner ContentView, so taps on the PancakeView's margin
            // area are not caught.
            contentView.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    ResetIndustryFilterColor();
                    allCake.BackgroundColor = Utils.GetMyButtonColor();
                    all.TextColor = Utils.GetMyButtonTextColor();
                    // Restores the full list by copying AllShopsList into a new collection.
                    Shops = new ObservableCollection<ShopViewModel>(AllShopsList);
                })
            });
            allCake.Content = contentView;
            page._industryFlex.Children.Add(allCake);

            // Add Other Buttons
            foreach (var i in industries)
            {
                var cake = new PancakeView();
                cake.BackgroundColor = Utils.GetMyLineColor();
                cake.CornerRadius = 20;
                cake.Margin = 5;
                ContentView subContentView = new ContentView()
                {
                    Margin = 10
                };
                var name = new Label();
                // A null or empty industry name is labelled with the localized Others text.
                name.Text = string.IsNullOrEmpty(i) ? AppResources.Others : i;
                name.TextColor = Utils.GetMyButtonColor();
                subContentView.Content = name;
                cake.Content = subContentView;
                page._industryFlex.Children.Add(cake);
                // Each foreach iteration has its own i, so every button's lambda filters by its
                // own industry name.
                subContentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() =>
                    {
                        ResetIndustryFilterColor();
                        cake.BackgroundColor = Utils.GetMyButtonColor();
                        name.TextColor = Utils.GetMyButtonTextColor();
                        // The Others button shows shops whose SubIndustryName is null, empty or
                        // whitespace.
                        if (string.IsNullOrWhiteSpace(i))
                        {
                            var data = AllShopsList.Where(x => string.IsNullOrWhiteSpace(x.SubIndustryName)).ToList();
                            Shops = new ObservableCollection<ShopViewModel>(data);
                        }
                        else
                        {
                            // Plain string equality, so the match is case-sensitive.
                            var data = AllShopsList.Where(x => x.SubIndustryName == i);
                            Shops = new ObservableCollection<ShopViewModel>(data.ToList());
                        }
                    })
                });
            }
        }

        /// <summary>
        /// Puts every PancakeView in the filter row back to the unselected style before a tap marks
        /// its own button as selected.
        /// </summary>
        void ResetIndustryFilterColor()
        {
            var page = CurrentPage as BranchListPage;
            foreach (var child in page._industryFlex.Children)
            {
                if (child is PancakeView cake)
                {
                    cake.BackgroundColor = Utils.GetMyLineColor();
                    if (cake.Content is ContentView content)
                    {
                        if (content.Content is Label label)
                        {
                            label.TextColor = Utils.GetMyButtonColor();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Non-Open items get grey (#9F9F9F) title and location text; Open items get black.
        /// </summary>
        IList<ShopViewModel> SetTextColor(IList<ShopViewModel> shopViewModels)
        {
            foreach (var item in shopViewModels)
            {
                if (item.Status != ShopStatus.Open)
                {
                    item.TextProperty.TitleColor = Color.FromHex("#9F9F9F");
                    item.TextProperty.LocationColor = Color.FromHex("#9F9F9F");
                }
                else
                {
                    item.TextProperty.TitleColor = Color.Black;
                    item.TextProperty.LocationColor = Color.Black;
                }
            }
            return shopViewModels;
        }

        /// <summary>
        /// Sets message and Status from the time-of-day parts of today's From and To. Example with
        /// 09:00 to 18:00: at 20:00 To is earlier than now, so Closed with an opening-tomorrow
        /// message at 09 00 AM; at 07:00 From is later than now, so Closed with today's hours; at
        /// 12:00 both dates match, so Open.
        /// </summary>
        IList<ShopViewModel> SetOperatingMessage(IList<ShopViewModel> shopViewModels)
        {
            foreach (var item in shopViewModels)
            {
                // Both missing means no hours entry for today.
                if (!item.OperatingHoursFrom.HasValue && !item.OperatingHoursTo.HasValue)
                {
                    item.OperatingMessage = AppResources.Temporarilyclosed;
                    item.Status = ShopStatus.TemporarilyClosed;
                    continue;
                }

                // Only TimeOfDay is compared, so the date part of the stored times has no effect
                // on this check.
                if (TimeSpan.Compare(item.OperatingHoursTo.Value.TimeOfDay, DateTime.Now.TimeOfDay) < 0)
                {
                    item.OperatingMessage = string.Format(AppResources.OpeningTomorrow, item.OperatingHoursFrom.Value.ToString("hh mm tt"));
                    item.Status = ShopStatus.Closed;
                    continue;
                }
                else
                {
                    // Before today's opening time-of-day the branch is shown as closed, with
                    // today's hours as the message.
                    if (TimeSpan.Compare(item.OperatingHoursFrom.Value.TimeOfDay, DateTime.Now.TimeOfDay) > 0)
                    {
                        item.OperatingMessage = string.Format(AppResources.OperatingHours, item.OperatingHoursFrom.Value.ToString("hh mm tt") + " - " + item.OperatingHoursTo.Value.ToString("hh mm tt"));
                        item.Status = ShopStatus.Closed;
                        continue;
                    }

                    // Open is set only when From and To fall on the same calendar date; otherwise
                    // this method leaves the item's message and Status as they were.
                    if (item.OperatingHoursFrom.Value.Date == item.OperatingHoursTo.Value.Date)
                    {
                        item.OperatingMessage = string.Format(AppResources.OperatingHours, item.OperatingHoursFrom.Value.ToString("hh mm tt") + " - " + item.OperatingHoursTo.Value.ToString("hh mm tt"));
                        item.Status = ShopStatus.Open;
                    }
                }
            }

            return shopViewModels;
        }
    }
}
