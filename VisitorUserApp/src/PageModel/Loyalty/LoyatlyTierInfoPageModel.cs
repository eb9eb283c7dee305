/*
 * Drives the loyalty tier page. Init records the member's account and the current tier's text and
 * icon. Each time the view appears, the tier list is fetched once and rendered into the page's
 * tier flex layout as tappable badges, and then the next tier, the points still needed and the
 * progress are worked out against the account. Tapping a badge moves the highlight ring to it and
 * shows that tier's name and point multiplier. The page's named child views are reached by casting
 * CurrentPage, so the page model expects that page type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions;
using VisitorUserApp.DTO.Loyalty;
using VisitorUserApp.Page.Loyalty;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Loyalty;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace VisitorUserApp.PageModel.Loyalty
{
    public class LoyatlyTierInfoPageModel : BasePageModel
    {

        private readonly ILoyaltyService _loyaltyService;

        #region Properties
        /// <summary>
        /// Starts empty so LoadTierInfo knows to fetch. Once it holds tiers, nothing in this class
        /// fetches them again.
        /// </summary>
        private List<TierViewModel> _tiers = new List<TierViewModel>();
        private string _nextTierName;
        private string _nextTierTextColor;
        private string _pointLeftToNextTier;
        private float _tierProgress;
        private string _currentTier;
        private string _currentTierTextColor;
        private string _currentTierIcon;
        private bool _nextTierVisibility;
        private string _selectedTierPointMultiplier;
        private string _selectedTier;

        /// <summary>
        /// Set by Init and read by CalculateNextTierPointleft for the earned total.
        /// </summary>
        private LoyaltyAppAccDTO _loyaltyAcc;

        /// <summary>
        /// Each setter compares with the stored value and raises PropertyChanged only on a real
        /// change; strings are compared ordinally.
        /// </summary>
        public List<TierViewModel> Tiers { get => _tiers; set {if (Equals(Tiers, value)) {return;}{_tiers=value;} RaisePropertyChanged(nameof(Tiers));} }
        public string NextTierName { get => _nextTierName; set {if (string.Equals(_nextTierName, value, StringComparison.Ordinal)) {return;}{_nextTierName=value;} RaisePropertyChanged(nameof(NextTierName));} }
        public string NextTierTextColor { get => _nextTierTextColor; set {if (string.Equals(_nextTierTextColor, value, StringComparison.Ordinal)) {return;}{_nextTierTextColor=value;} RaisePropertyChanged(nameof(NextTierTextColor));} }
        public string PointLeftToNextTier { get => _pointLeftToNextTier; set {if (string.Equals(_pointLeftToNextTier, value, StringComparison.Ordinal)) {return;}{_pointLeftToNextTier=value;} RaisePropertyChanged(nameof(PointLeftToNextTier));} }
        public float TierProgress { get => _tierProgress; set { if (_tierProgress == value) { return; } { _tierProgress = value; } RaisePropertyChanged(nameof(TierProgress)); } }
        public string CurrentTier { get => _currentTier; set {if (string.Equals(_currentTier, value, StringComparison.Ordinal)) {return;}{_currentTier=value;} RaisePropertyChanged(nameof(CurrentTier));} }
        public string CurrentTierTextColor { get => _currentTierTextColor; set {if (string.Equals(_currentTierTextColor, value, StringComparison.Ordinal)) {return;}{_currentTierTextColor=value;} RaisePropertyChanged(nameof(CurrentTierTextColor));} }
        public string CurrentTierIcon { get => _currentTierIcon; set {if (string.Equals(_currentTierIcon, value, StringComparison.Ordinal)) {return;}{_currentTierIcon=value;} RaisePropertyChanged(nameof(CurrentTierIcon));} }
        public bool NextTierVisibility { get => _nextTierVisibility; set { if (_nextTierVisibility == value) { return; } { _nextTierVisibility = value; } RaisePropertyChanged(nameof(NextTierVisibility)); } }
        public string SelectedTierPointMultiplier { get => _selectedTierPointMultiplier; set {if (string.Equals(_selectedTierPointMultiplier, value, StringComparison.Ordinal)) {return;}{_selectedTierPointMultiplier=value;} RaisePropertyChanged(nameof(SelectedTierPointMultiplier));} }
        public string SelectedTier { get => _selectedTier; set {if (string.Equals(_selectedTier, value, StringComparison.Ordinal)) {return;}{_selectedTier=value;} RaisePropertyChanged(nameof(SelectedTier));} }
        #endregion

        public LoyatlyTierInfoPageModel(ILoyaltyService loyaltyService)
        {
            _loyaltyService = loyaltyService;
        }


        /// <summary>
        /// Only a LoyaltyAppAccDTO is used; otherwise the current-tier fields and the stored
        /// account stay as they were.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            var data = initData as LoyaltyAppAccDTO;
            if (data != null)
            {
                _loyaltyAcc = data;
                CurrentTier = data.CurrentTier;
                CurrentTierTextColor = GetTierTextColor(data.CurrentTier);
                CurrentTierIcon = GetTierIconByTiername(data.CurrentTier);
            }
        } 

        /// <summary>
        /// Picks the lowest threshold above the earned total as the next tier. With thresholds 0,
        /// 500 and 1000 and 320 earned, the candidates are 500 and 1000. The next tier is therefore
        /// the 500 one, PointLeftToNextTier is "180", and TierProgress is 320 divided by 500. If
        /// the total reaches every threshold, nothing is set and NextTierVisibility keeps its
        /// earlier value.
        /// </summary>
        private void CalculateNextTierPointleft()
        {
            try
            {
                if (Tiers.Count > 0)
                {
                    var hastwoLeftover = Tiers.Where(x => x.Threshold > _loyaltyAcc.TotalEarned).OrderBy(x => x.Threshold).ToList();
                    if (hastwoLeftover.Count > 0)
                    {
                        var fcList = hastwoLeftover.FirstOrDefault();
                        NextTierName = fcList?.Name;
                        NextTierTextColor = GetTierTextColor(NextTierName);
                        // The "0" format prints the gap with no decimal places.
                        PointLeftToNextTier = $"{(fcList.Threshold - _loyaltyAcc.TotalEarned):0}";
                        TierProgress = Convert.ToSingle((_loyaltyAcc.TotalEarned / fcList.Threshold));
                        NextTierVisibility = true;
                    }
                }

            }
            catch (Exception)
            {
                return;
            }
        }


        /// <summary>
        /// Runs on every appearance. The fetch is skipped once tiers are loaded, but the next-tier
        /// figures are recomputed each time.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);            
            await LoadTierInfo();            
        }  

        private async Task LoadTierInfo()
        {
            var uDialog = UserDialogs.Instance;
            if (Tiers.Count == 0)
            {
                // The loading dialog covers both the fetch and the badge building.
                using (uDialog.Loading(AppResources.Loading))
                {
                    var _loyaltyTierInfoPage = CurrentPage as LoyatlyTierInfoPage;
                    // Existing badges are cleared so that CreateTierInfo sees an empty flex for
                    // the first tier and highlights it.
                    _loyaltyTierInfoPage._tierFlex.Children.Clear();
                    Tiers = await _loyaltyService.GetTiersInfo();
                    // Each badge is added right after it is built, so the child count seen by
                    // CreateTierInfo is 0 only for the first tier in service order.
                    foreach (var tier in Tiers)
                    {
                        var stackLayout = CreateTierInfo(tier.Name, tier.Threshold);
                        _loyaltyTierInfoPage._tierFlex.Children.Add(stackLayout);
                    }

                    // A single tier gets a placeholder "Locked" badge showing 0 points. Its name
                    // matches no tier, so tapping it draws its ring but leaves the selected tier
                    // text alone.
                    if (Tiers?.Count == 1)
                    {
                        _loyaltyTierInfoPage._tierFlex.Children.Add(CreateTierInfo("Locked", 0));
                    }

                    _loyaltyTierInfoPage._barLayout.WidthRequest = _loyaltyTierInfoPage._tierFlex.Width - 70;
                    uDialog.HideLoading();
                }
            }

            CalculateNextTierPointleft();
        }
        /// <summary>
        /// Builds one badge: a vertical stack of a one-column grid holding a ring ellipse under the
        /// tier icon, then the upper-cased name, then the threshold with no decimals. The tap
        /// handler relies on this order, finding each ring as the first child of the first child of
        /// every stack in the flex.
        /// </summary>
        private StackLayout CreateTierInfo(string tierName, decimal pts)
        {
            var _loyaltyTierInfoPage = CurrentPage as LoyatlyTierInfoPage;
            StackLayout _listInfo = new StackLayout()
            {
                Spacing = 00,
            };
            _listInfo.Padding = 10;

            Grid _tierCls = new Grid();
            _tierCls.HorizontalOptions = LayoutOptions.Center;
            ColumnDefinition columnDefinition = new ColumnDefinition();
            columnDefinition.Width = 50;
            _tierCls.ColumnDefinitions.Add(columnDefinition);

            var _ellips = new Xamarin.Forms.Shapes.Ellipse();
            _ellips.Fill = new SolidColorBrush(Color.FromHex("#E2E6EB"));
            _ellips.Stroke = new SolidColorBrush(Color.Transparent);

            // The first badge added gets the coloured ring and seeds SelectedTier and
            // SelectedTierPointMultiplier, so a tier shows as selected before any tap.
            if (_loyaltyTierInfoPage._tierFlex.Children.Count == 0)
            {
                _ellips.Stroke = new SolidColorBrush(Color.FromHex(GetTierTextColor(tierName)));
                // Names are matched after lower-casing both sides, so "GOLD" matches a tier named
                // "Gold".
                var currentpts = Tiers.FirstOrDefault(x => string.Equals(x.Name.ToLower(), tierName.ToLower(), StringComparison.Ordinal));
                SelectedTierPointMultiplier = $"{currentpts.PointMultiplier}";
                SelectedTier = currentpts.Name?.ToUpper() ?? "";
            }

            _ellips.HeightRequest = 50;
            _ellips.WidthRequest = 50;
            _ellips.ClassId = tierName;
            _ellips.HorizontalOptions = LayoutOptions.Center;

            var mImage = new Image();
            mImage.WidthRequest = 35;
            mImage.HeightRequest = 35;
            mImage.Source = GetTierIconByTiername(tierName);
            mImage.VerticalOptions = LayoutOptions.Center;
            mImage.HorizontalOptions = LayoutOptions.Center;

            _tierCls.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // Clears every ring first so that only the tapped badge ends up highlighted.
                    foreach (var stackLayout in _loyaltyTierInfoPage._tierFlex.Children)
                    {
                        var stackLayout1 = stackLayout as StackLayout;
                        if (stackLayout1 != null)
                        {
                            var grid = stackLayout1.Children.FirstOrDefault() as Grid;
                            if (grid != null)
                            {
                                var ellipse = grid.Children.FirstOrDefault() as Xamarin.Forms.Shapes.Ellipse;
                                if (ellipse != null)
                                {
                                    ellipse.Stroke = new SolidColorBrush(Color.Transparent);
                                }
                            }
                        }
                    }

                    var tierColor = GetTierTextColor(tierName);
                    var color = Xamarin.Forms.Color.FromHex(tierColor);
                    _ellips.Stroke = new SolidColorBrush(color);

                    var _taper = Tiers.FirstOrDefault(x => string.Equals(x.Name.ToLower(), tierName.ToLower(), StringComparison.Ordinal));
                    if (_taper != null)
                    {
                        SelectedTierPointMultiplier = $"{_taper?.PointMultiplier}";
                        SelectedTier = _taper.Name?.ToUpper() ?? "";
                    }
                })
            });

            _tierCls.Children.Add(_ellips);
            _tierCls.Children.Add(mImage);

            var st = new Label();
            st.Text = tierName?.ToUpper();
            st.FontSize = 11;
            st.HorizontalOptions = LayoutOptions.Center;
            st.FontFamily = "RegularPoppins";
            st.MaxLines = 1;
            st.LineBreakMode = LineBreakMode.TailTruncation;

            var ss = new Label();
            ss.Text = $"{pts:0}";
            ss.HorizontalOptions = LayoutOptions.Center;

            _listInfo.Children.Add(_tierCls);
            _listInfo.Children.Add(st);
            _listInfo.Children.Add(ss);


            return _listInfo;
        }

        /// <summary>
        /// Returns the icon resource name for a tier. Two names share each icon, unknown names get
        /// the silver icon, and null or empty input is returned as it is.
        /// </summary>
        private string GetTierIconByTiername(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }


            switch (name.ToLower())
            {
                case "silver":
                case "junior":
                    return "ic_silver";
                case "bronze":
                case "sophomore":
                    return "ic_bronze";
                case "gold":
                case "scholar":
                    return "ic_gold";
                case "platinum":
                case "professor":
                    return "ic_platinum";
                default:
                    return "ic_silver";
            }
        }

        /// <summary>
        /// Returns the colour hex string for a tier, using the same name pairs and fallback as the
        /// icon lookup. Null or empty input is returned as it is.
        /// </summary>
        private string GetTierTextColor(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            switch (name.ToLower())
            {
                case "silver":
                case "junior":
                    return "#BEB8B8";
                case "bronze":
                case "sophomore":
                    return "#C28053";
                case "gold":
                case "scholar":
                    return "#E1BD6A";
                case "platinum":
                case "professor":
                    return "#B6C4D4";
                default:
                    return "#BEB8B8";
            }
        }
    }
}
