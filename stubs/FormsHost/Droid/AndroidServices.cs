// Stand-ins for the Android head's platform services that the shared code gets through
// DependencyService (ShareService, OrientationService, a brightness service and the payment
// gateway). No phone here: they print what the phone would do.
using System;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.PlatformSpecific;
using VisitorUserApp.Abstractions.pelnoRix;
using VisitorUserApp.DTO.Payment;
using VisitorUserApp.DTO.pelnoRix;
using VisitorUserApp.Enum;
using Xamarin.Forms;

namespace FormsHost
{
    public class ShareService : IShareService
    {
        public static string LastShared { get; private set; }

        public void Share(string subject, string message, ImageSource img, System.Drawing.Rectangle rect)
        {
            LastShared = message;
            Console.WriteLine($"[share] {subject}: {message}");
        }

        public void SaveImageFromByte(byte[] imageByte, string filename)
        {
        }
    }

    public class OrientationService : IOrientationService
    {
        public void Landscape() => Set("Landscape");

        public void Portrait() => Set("Portrait");

        public void FullUser() => Set("FullUser");

        void Set(string orientation)
        {
            Console.WriteLine($"[orientation] {orientation}");
        }
    }

    public class BrightnessService : IBrightnessService
    {
        float _brightness = 0.5f;

        public void SetBrightness(float factor)
        {
            _brightness = factor;
            Console.WriteLine($"[brightness] {factor}");
        }

        public float GetBrightness() => _brightness;
    }

    /// <summary>
    /// The payment gateway is billing: every checkout answers unpaid (Cancelled), published on
    /// "PELNORIX" as the Android head's gateway service does. Only a test's own call to
    /// <see cref="AnswerPaidOnce"/> makes the next checkout answer paid.
    /// </summary>
    public class PaymentGatewayService : IiPay88PaymentService
    {
        static bool _paidOnce;

        public static void AnswerPaidOnce() => _paidOnce = true;

        public void SendPaymentRequest(string merchantCode, string merchantKey, AppPaymentDTO dto, PaymentPurpose purpose)
        {
            Console.WriteLine($"[payment] checkout {purpose} ref {dto.RefId} amount {dto.Amount:#,##0.00}");
            var callbackData = new norveVo88CallbackData
            {
                Action = _paidOnce ? NorveVo88PaymentCallbackAction.Success : NorveVo88PaymentCallbackAction.Cancelled,
                TransId = _paidOnce ? Guid.NewGuid().ToString("N") : null,
                RefNo = dto.RefId.ToString(),
                Amount = dto.Amount.ToString("#,##0.00"),
                Remark = purpose.ToString()
            };
            _paidOnce = false;
            MessagingCenter.Send<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX", callbackData);
        }

        public void Requery(string merchantCode, string refId, decimal amount)
        {
            Console.WriteLine($"[payment] requery ref {refId}");
            var callbackData = new norveVo88CallbackData
            {
                Action = NorveVo88PaymentCallbackAction.Error,
                RefNo = refId,
                Amount = amount.ToString("#,##0.00"),
                Result = "Cancelled"
            };
            MessagingCenter.Send<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX", callbackData);
        }

        public void PopiOSWebView()
        {
        }
    }
}
