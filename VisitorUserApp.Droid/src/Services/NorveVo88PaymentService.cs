/*
 * Android bridge to a native payment gateway library. It builds payment and requery requests,
 * starts the gateway's activity, and receives the outcomes on this object as the gateway's result
 * delegate. Each callback copies the gateway's positional arguments into an norveVo88CallbackData,
 * or a bare action, and publishes it through MessagingCenter. Results therefore arrive
 * asynchronously, after SendPaymentRequest or Requery has launched the gateway activity.
 */
using System;
using Android.App;
using Android.Content;
using Com.Norvevo;
using VisitorUserApp.Abstractions.pelnoRix;
using VisitorUserApp.DTO.pelnoRix;
using VisitorUserApp.DTO.Payment;
using VisitorUserApp.Enum;
using Xamarin.Forms;
using Object = Java.Lang.Object;

namespace VisitorUserApp.Droid.Services
{
    /// <summary>
    /// Sends every gateway outcome through MessagingCenter under "PELNORIX" with
    /// IiPay88PaymentService as the sender type, so subscribers must use that sender type to
    /// receive it.
    /// </summary>
    public class NorveVo88PaymentService: Object, IiPay88PaymentService, NorveVoIHResultDelegate
    {
        /// <summary>
        /// The context is resolved from the CurrentActivity plugin on each access, so requests use
        /// whichever activity is in front at call time.
        /// </summary>
        private Context CurrentContext => Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;

        public NorveVo88PaymentService() { }

        /// <summary>
        /// Xamarin.Android uses this constructor shape to wrap an existing Java instance when the
        /// object crosses back from Java.
        /// </summary>
        public NorveVo88PaymentService(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// Connection errors publish only the bare Error action, not an norveVo88CallbackData, so
        /// subscribers to callback data do not see them.
        /// </summary>
        public void OnConnectionError(string p0, string p1, string p2, string p3, string p4, string p5)
        {
            MessagingCenter.Send<IiPay88PaymentService, NorveVo88PaymentCallbackAction>(this, "PELNORIX", NorveVo88PaymentCallbackAction.Error);
        }

        /// <summary>
        /// This overload takes one more argument; like the six-argument form, it ignores every
        /// argument.
        /// </summary>
        public void OnConnectionError(string p0, string p1, string p2, string p3, string p4, string p5, string p6)
        {
            MessagingCenter.Send<IiPay88PaymentService, NorveVo88PaymentCallbackAction>(this, "PELNORIX", NorveVo88PaymentCallbackAction.Error);
        }

        public void OnPaymentCanceled(string p0, string p1, string p2, string p3, string p4)
        {
            // Arguments map in order to transaction id, reference number, amount, remark and error
            // description.
            var callbackData = new norveVo88CallbackData();
            callbackData.Action = NorveVo88PaymentCallbackAction.Cancelled;
            callbackData.TransId = p0;
            callbackData.RefNo = p1;
            callbackData.Amount = p2;
            callbackData.Remark = p3;
            callbackData.ErrDesc = p4;
            MessagingCenter.Send<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX", callbackData);
        }

        public void OnPaymentFailed(string p0, string p1, string p2, string p3, string p4)
        {
            var callbackData = new norveVo88CallbackData();
            callbackData.Action = NorveVo88PaymentCallbackAction.Failed;
            callbackData.TransId = p0;
            callbackData.RefNo = p1;
            callbackData.Amount = p2;
            callbackData.Remark = p3;
            callbackData.ErrDesc = p4;
            MessagingCenter.Send<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX", callbackData);
        }

        public void OnPaymentSucceeded(string p0, string p1, string p2, string p3, string p4)
        {
            // A success carries no error description, so ErrDesc keeps its default value.
            var callbackData = new norveVo88CallbackData();
            callbackData.TransId = p0;
            callbackData.RefNo = p1;
            callbackData.Amount = p2;
            callbackData.Remark = p3;
            callbackData.Action = NorveVo88PaymentCallbackAction.Success;
            MessagingCenter.Send<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX", callbackData);
        }

        public void OnRequeryResult(string p0, string p1, string p2, string p3)
        {
            // The first argument is not copied. Result holds the fourth, and Action is Error for
            // every requery outcome, so Result is the field that differs between outcomes.
            var callbackData = new norveVo88CallbackData();
            callbackData.RefNo = p1;
            callbackData.Amount = p2;
            callbackData.Action = NorveVo88PaymentCallbackAction.Error;
            callbackData.Result = p3;
            MessagingCenter.Send<IiPay88PaymentService, norveVo88CallbackData>(this, "PELNORIX", callbackData);
        }

        public void SendPaymentRequest(string merchantCode, string merchantKey, AppPaymentDTO dto, PaymentPurpose purpose)
        {
            var payment = new NorveVoIHPayment();
            payment.MerchantCode = merchantCode;
            // Currency and Country are fixed codes. Remark carries the name of the purpose enum
            // value.
            payment.Currency = "MYR";
            payment.RefNo = dto.RefId.ToString();
            payment.Amount = BeautifyAmount(dto.Amount);
            payment.ProdDesc = dto.ProductDesc;
            payment.UserEmail = dto.Email;
            payment.UserName = dto.Name;
            payment.Country = "MY";
            payment.Remark = purpose.ToString();
            payment.Appdeeplink = "https://deeplink.example/com.example.distributor/payment/success";
            payment.BackendPostURL = "https://api.example/api/v1/payment/GetNorvevo88PaymentResponse";
            
            var norveVo88PaymentService = new PayNorveVoIH();
            // Checkout receives this object as its delegate, so the callbacks above fire on it.
            // The returned intent starts with request code 888, while Requery uses 777, which lets
            // the two activity results be told apart.
            var norvevoIntent = norveVo88PaymentService.Checkout(payment, CurrentContext, this, 0);
            Xamarin.Essentials.Platform.CurrentActivity.StartActivityForResult(norvevoIntent, 888);
        }

        private string BeautifyAmount(decimal amount)
        {
            // The format always gives two decimals and uses the current culture's separators; with
            // en-US, 1234.5 becomes "1,234.50" and 0.5 becomes "0.50".
            var newAmount = amount.ToString("#,##0.00");
            return newAmount;
        }

        public void Requery(string merchantCode, string refId, decimal amount)
        {
            var requery = new NorveVoIHR();
            requery.Amount = BeautifyAmount(amount);
            requery.MerchantCode = merchantCode;
            requery.RefNo = refId;
            requery.Country_Code = "MY";
            var norveVo88PaymentService = new PayNorveVoIH();
            // The requery also passes this object as delegate, so its outcome comes back through
            // the callbacks above.
            var norvevoReqIntent = norveVo88PaymentService.Requery(requery, CurrentContext, this);
            Xamarin.Essentials.Platform.CurrentActivity.StartActivityForResult(norvevoReqIntent, 777);
        }

        /// <summary>
        /// There is no web view to close on Android, so this call does nothing.
        /// </summary>
        public void PopiOSWebView()
        {
            //nothing
        }
    }
}
