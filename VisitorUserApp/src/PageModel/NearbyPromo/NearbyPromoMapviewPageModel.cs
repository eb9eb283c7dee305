/*
 * Shows promotion notices as pins on the map. Init stores the PromotionMapViewModel passed in.
 * Each time the view appears, the page's CustomMap is centred on that location and gets one pin
 * per distinct branch. Tapping a pin's info window pushes the detail page for that branch's first
 * notice.
 */
using System;
using System.Linq;
using VisitorUserApp.CustomControl;
using VisitorUserApp.Page.NearbyPromo;
using VisitorUserApp.ViewModel.Promotion;
using Xamarin.Forms.Maps;

namespace VisitorUserApp.PageModel.NearbyPromo
{
    public class NearbyPromoMapviewPageModel : BasePageModel
    {
        PromotionMapViewModel _vm;
        public NearbyPromoMapviewPageModel()
        {
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Any other init data leaves _vm null.
            if (initData is PromotionMapViewModel)
            {
                _vm = initData as PromotionMapViewModel;
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            InitMap();

        }

        void InitMap()
        {

            // Map setup stops here when the page's map is not a CustomMap.
            var maps = (CurrentPage as NearbyPromoMapviewPage)._map;
            CustomMap map = maps as CustomMap;

            if (map == null) return;

            // A missing location skips centring and pins.
            if (_vm.CurrentLocation != null)
            {
                // The span is 0.01 degrees in both latitude and longitude around the current
                // position.
                MapSpan span = new MapSpan(new Position(_vm.CurrentLocation.Latitude, _vm.CurrentLocation.Longitude), 0.01, 0.01);

                map.MoveToRegion(span);

                // Pins are per branch, not per notice: notices for branches A, A and B give two
                // pins. Each pin is labelled from the first notice found for its branch.
                var branchIdLs = _vm.Notices.Select(x => x.BranchId).Distinct().ToList();
                foreach (var branchId in branchIdLs)
                {
                    var notice = _vm.Notices.FirstOrDefault(x => x.BranchId == branchId);

                    Pin pin = new Pin()
                    {
                        Label = notice.CompanyNameDisplay,
                        Address = notice.Title,
                        Type = PinType.Place,
                        Position = new Position(notice.BranchLatitude, notice.BranchLongitude)
                    };
                    // The handler captures that branch's first notice, which is the one opened
                    // from the info window.
                    pin.InfoWindowClicked += async (s, e) =>
                    {
                        await CoreMethods.PushPageModel<NearbyPromoDetailPageModel>(notice);
                    };
                    map.Pins.Add(pin);
                }
            }
        }



    }
}
