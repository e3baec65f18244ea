// Stand-in for ZXing.Net.Mobile.Forms: the barcode view encodes its value with ZXing.Net's writer
// (the matrix it would draw); the scanner page has no camera, so the host raises its scan result.
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : View
    {
        string barcodeValue;

        public BarcodeFormat BarcodeFormat { get; set; }
        public EncodingOptions BarcodeOptions { get; set; } = new EncodingOptions();
        public BitMatrix Matrix { get; private set; }

        public string BarcodeValue
        {
            get => barcodeValue;
            set
            {
                barcodeValue = value;
                Matrix = new BarcodeWriterGeneric { Format = BarcodeFormat, Options = BarcodeOptions }.Encode(value);
            }
        }
    }

    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        public bool IsScanning { get; set; } = true;
        public event ScanResultDelegate OnScanResult;

        // What the camera does when it reads a code.
        public void RaiseScanResult(Result result) => OnScanResult?.Invoke(result);
    }
}
