// Stands in for Xamarin.Forms.Maps (Xamarin.Forms.Maps.Map): a map view with its pins, whether the user's place is
// shown, and the region it was last moved to.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Nothing is drawn: added pins and region moves are only printed. VisibleRegion takes each
    /// MoveToRegion span at once, whereas Xamarin.Forms.Maps updates it only when the platform map
    /// reports its region.
    /// </summary>
    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        private readonly ObservableCollection<Pin> _pins = new ObservableCollection<Pin>();

        public Map()
        {
            _pins.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (Pin pin in e.NewItems)
                    {
                        Console.WriteLine($"[Map] pin '{pin.Label}' ({pin.Address}) at {pin.Position.Latitude}, {pin.Position.Longitude}");
                    }
                }
            };
        }

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public IList<Pin> Pins => _pins;

        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            Console.WriteLine($"[Map] move to {mapSpan.Center.Latitude}, {mapSpan.Center.Longitude} ({mapSpan.LatitudeDegrees} x {mapSpan.LongitudeDegrees} degrees)");
            VisibleRegion = mapSpan;
        }
    }
}
