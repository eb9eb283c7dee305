// Stands in for ZXing.Net.Mobile.Forms (ZXing.Net.Mobile.Forms.ZXingBarcodeImageView): an image of a barcode. The
// ZXing.Net package encodes BarcodeValue in BarcodeFormat with BarcodeOptions and renders it; the image shows it.
using System.IO;
using System.Text;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE, propertyChanged: OnBarcodeChanged);
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null, propertyChanged: OnBarcodeChanged);
        public static readonly BindableProperty BarcodeOptionsProperty = BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null, propertyChanged: OnBarcodeChanged, defaultValueCreator: b => new EncodingOptions());

        public BarcodeFormat BarcodeFormat
        {
            get => (BarcodeFormat)GetValue(BarcodeFormatProperty);
            set => SetValue(BarcodeFormatProperty, value);
        }

        public string BarcodeValue
        {
            get => (string)GetValue(BarcodeValueProperty);
            set => SetValue(BarcodeValueProperty, value);
        }

        public EncodingOptions BarcodeOptions
        {
            get => (EncodingOptions)GetValue(BarcodeOptionsProperty);
            set => SetValue(BarcodeOptionsProperty, value);
        }

        private static void OnBarcodeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingBarcodeImageView)bindable;
            if (string.IsNullOrEmpty(view.BarcodeValue))
            {
                view.Source = null;
                return;
            }

            // This stub writes the barcode as SVG text and shows it through a stream image source,
            // whereas the ZXing.Net.Mobile view leaves the drawing to platform renderers that
            // produce a native bitmap.
            var writer = new BarcodeWriterSvg { Format = view.BarcodeFormat, Options = view.BarcodeOptions ?? new EncodingOptions() };
            var image = Encoding.UTF8.GetBytes(writer.Write(view.BarcodeValue).Content);
            view.Source = ImageSource.FromStream(() => new MemoryStream(image));
        }
    }
}
