// Stands in for Xamarin.Forms.Maps (Xamarin.Forms.Maps.Pin, PinType): a marked place on the map with a label and an
// address; a click on its info window (sent by the platform) raises InfoWindowClicked.
using System;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// PinType has only Place, whereas Xamarin.Forms.Maps also has Generic, SavedPin and
    /// SearchResult.
    /// </summary>
    public enum PinType
    {
        Place
    }

    public class Pin : Element
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), null);
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), null);
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), PinType.Place);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public event EventHandler InfoWindowClicked;

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public PinType Type
        {
            get => (PinType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public Position Position
        {
            get => (Position)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public void SendInfoWindowClick()
        {
            InfoWindowClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
