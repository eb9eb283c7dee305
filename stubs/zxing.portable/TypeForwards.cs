// Stands in for zxing.portable (the assembly name XAML gives for ZXing.Common): forwards the ZXing types that XAML
// names there to the ZXing.Net package's assembly (zxing).
using System.Runtime.CompilerServices;

[assembly: TypeForwardedTo(typeof(ZXing.Common.EncodingOptions))]
