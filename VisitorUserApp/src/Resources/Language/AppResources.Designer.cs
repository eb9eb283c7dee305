// Strongly typed access to AppResources.resx, in the form the resx designer generates.
using System.Globalization;
using System.Resources;

namespace VisitorUserApp.Resources.Language
{
    public class AppResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("VisitorUserApp.Resources.Language.AppResources", typeof(AppResources).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string Accepted
        {
            get { return ResourceManager.GetString("Accepted", Culture); }
        }

        public static string Account
        {
            get { return ResourceManager.GetString("Account", Culture); }
        }

        public static string AccountNotDeleted
        {
            get { return ResourceManager.GetString("AccountNotDeleted", Culture); }
        }

        public static string AddProfilePic
        {
            get { return ResourceManager.GetString("AddProfilePic", Culture); }
        }

        public static string AddToCart
        {
            get { return ResourceManager.GetString("AddToCart", Culture); }
        }

        public static string Alert
        {
            get { return ResourceManager.GetString("Alert", Culture); }
        }

        public static string AllowLocation
        {
            get { return ResourceManager.GetString("AllowLocation", Culture); }
        }

        public static string Appointment
        {
            get { return ResourceManager.GetString("Appointment", Culture); }
        }

        public static string Approved
        {
            get { return ResourceManager.GetString("Approved", Culture); }
        }

        public static string Birthday
        {
            get { return ResourceManager.GetString("Birthday", Culture); }
        }

        public static string Booking
        {
            get { return ResourceManager.GetString("Booking", Culture); }
        }

        public static string BusinessRegNumber
        {
            get { return ResourceManager.GetString("BusinessRegNumber", Culture); }
        }

        public static string Camera
        {
            get { return ResourceManager.GetString("Camera", Culture); }
        }

        public static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", Culture); }
        }

        public static string Cancelled
        {
            get { return ResourceManager.GetString("Cancelled", Culture); }
        }

        public static string Cart
        {
            get { return ResourceManager.GetString("Cart", Culture); }
        }

        public static string ChangePassword
        {
            get { return ResourceManager.GetString("ChangePassword", Culture); }
        }

        public static string CheckOut
        {
            get { return ResourceManager.GetString("CheckOut", Culture); }
        }

        public static string ChooseCat
        {
            get { return ResourceManager.GetString("ChooseCat", Culture); }
        }

        public static string ChooseOne
        {
            get { return ResourceManager.GetString("ChooseOne", Culture); }
        }

        public static string ComingSoon
        {
            get { return ResourceManager.GetString("ComingSoon", Culture); }
        }

        public static string CompanyAddress
        {
            get { return ResourceManager.GetString("CompanyAddress", Culture); }
        }

        public static string CompanyName
        {
            get { return ResourceManager.GetString("CompanyName", Culture); }
        }

        public static string Confirm
        {
            get { return ResourceManager.GetString("Confirm", Culture); }
        }

        public static string ConfirmCancel
        {
            get { return ResourceManager.GetString("ConfirmCancel", Culture); }
        }

        public static string ConfirmPassword
        {
            get { return ResourceManager.GetString("ConfirmPassword", Culture); }
        }

        public static string Confirmation
        {
            get { return ResourceManager.GetString("Confirmation", Culture); }
        }

        public static string Congratulations
        {
            get { return ResourceManager.GetString("Congratulations", Culture); }
        }

        public static string ConnectNearby
        {
            get { return ResourceManager.GetString("ConnectNearby", Culture); }
        }

        public static string ContAsGuest
        {
            get { return ResourceManager.GetString("ContAsGuest", Culture); }
        }

        public static string ContactNumber
        {
            get { return ResourceManager.GetString("ContactNumber", Culture); }
        }

        public static string ContactUs
        {
            get { return ResourceManager.GetString("ContactUs", Culture); }
        }

        public static string CreateProfile
        {
            get { return ResourceManager.GetString("CreateProfile", Culture); }
        }

        public static string CurrentPassword
        {
            get { return ResourceManager.GetString("CurrentPassword", Culture); }
        }

        public static string DeleteAccount
        {
            get { return ResourceManager.GetString("DeleteAccount", Culture); }
        }

        public static string DeleteMessage
        {
            get { return ResourceManager.GetString("DeleteMessage", Culture); }
        }

        public static string DeleteSuccessfullyMessage
        {
            get { return ResourceManager.GetString("DeleteSuccessfullyMessage", Culture); }
        }

        public static string Delivery
        {
            get { return ResourceManager.GetString("Delivery", Culture); }
        }

        public static string DeliveryPolicy
        {
            get { return ResourceManager.GetString("DeliveryPolicy", Culture); }
        }

        public static string DeviceNoThisFunctionality
        {
            get { return ResourceManager.GetString("DeviceNoThisFunctionality", Culture); }
        }

        public static string DineIn
        {
            get { return ResourceManager.GetString("DineIn", Culture); }
        }

        public static string Discount
        {
            get { return ResourceManager.GetString("Discount", Culture); }
        }

        public static string DoYouWantToLogOut
        {
            get { return ResourceManager.GetString("DoYouWantToLogOut", Culture); }
        }

        public static string DownloadAppNow
        {
            get { return ResourceManager.GetString("DownloadAppNow", Culture); }
        }

        public static string Earn
        {
            get { return ResourceManager.GetString("Earn", Culture); }
        }

        public static string Email
        {
            get { return ResourceManager.GetString("Email", Culture); }
        }

        public static string EmailAddress
        {
            get { return ResourceManager.GetString("EmailAddress", Culture); }
        }

        public static string Empty
        {
            get { return ResourceManager.GetString("Empty", Culture); }
        }

        public static string Error
        {
            get { return ResourceManager.GetString("Error", Culture); }
        }

        public static string ExclusiveVoucherAndRewards
        {
            get { return ResourceManager.GetString("ExclusiveVoucherAndRewards", Culture); }
        }

        public static string ExploreCrazyDealsAndRewards
        {
            get { return ResourceManager.GetString("ExploreCrazyDealsAndRewards", Culture); }
        }

        public static string ForgotPassword
        {
            get { return ResourceManager.GetString("ForgotPassword", Culture); }
        }

        public static string Freebie
        {
            get { return ResourceManager.GetString("Freebie", Culture); }
        }

        public static string GetItNow
        {
            get { return ResourceManager.GetString("GetItNow", Culture); }
        }

        public static string GettingLocation
        {
            get { return ResourceManager.GetString("GettingLocation", Culture); }
        }

        public static string GoNow
        {
            get { return ResourceManager.GetString("GoNow", Culture); }
        }

        public static string GoToMyVoucher
        {
            get { return ResourceManager.GetString("GoToMyVoucher", Culture); }
        }

        public static string GoalChart
        {
            get { return ResourceManager.GetString("GoalChart", Culture); }
        }

        public static string Home
        {
            get { return ResourceManager.GetString("Home", Culture); }
        }

        public static string IAgree
        {
            get { return ResourceManager.GetString("IAgree", Culture); }
        }

        public static string Info
        {
            get { return ResourceManager.GetString("Info", Culture); }
        }

        public static string InsufficientPoints
        {
            get { return ResourceManager.GetString("InsufficientPoints", Culture); }
        }

        public static string InvalidCode
        {
            get { return ResourceManager.GetString("InvalidCode", Culture); }
        }

        public static string InvalidEmail
        {
            get { return ResourceManager.GetString("InvalidEmail", Culture); }
        }

        public static string InvalidMobileNo
        {
            get { return ResourceManager.GetString("InvalidMobileNo", Culture); }
        }

        public static string Items
        {
            get { return ResourceManager.GetString("Items", Culture); }
        }

        public static string Loading
        {
            get { return ResourceManager.GetString("Loading", Culture); }
        }

        public static string Location
        {
            get { return ResourceManager.GetString("Location", Culture); }
        }

        public static string Login
        {
            get { return ResourceManager.GetString("Login", Culture); }
        }

        public static string LoginFail
        {
            get { return ResourceManager.GetString("LoginFail", Culture); }
        }

        public static string LoginRequired
        {
            get { return ResourceManager.GetString("LoginRequired", Culture); }
        }

        public static string LoginToCont
        {
            get { return ResourceManager.GetString("LoginToCont", Culture); }
        }

        public static string Logout
        {
            get { return ResourceManager.GetString("Logout", Culture); }
        }

        public static string Loyalty
        {
            get { return ResourceManager.GetString("Loyalty", Culture); }
        }

        public static string LoyaltyRewards
        {
            get { return ResourceManager.GetString("LoyaltyRewards", Culture); }
        }

        public static string LuckyDrawPrizes
        {
            get { return ResourceManager.GetString("LuckyDrawPrizes", Culture); }
        }

        public static string MemberDiscount
        {
            get { return ResourceManager.GetString("MemberDiscount", Culture); }
        }

        public static string Menu
        {
            get { return ResourceManager.GetString("Menu", Culture); }
        }

        public static string MobileNo
        {
            get { return ResourceManager.GetString("MobileNo", Culture); }
        }

        public static string MorePointsToReach
        {
            get { return ResourceManager.GetString("MorePointsToReach", Culture); }
        }

        public static string MyVoucher
        {
            get { return ResourceManager.GetString("MyVoucher", Culture); }
        }

        public static string Name
        {
            get { return ResourceManager.GetString("Name", Culture); }
        }

        public static string NewPassword
        {
            get { return ResourceManager.GetString("NewPassword", Culture); }
        }

        public static string Next
        {
            get { return ResourceManager.GetString("Next", Culture); }
        }

        public static string No
        {
            get { return ResourceManager.GetString("No", Culture); }
        }

        public static string NoBookingFound
        {
            get { return ResourceManager.GetString("NoBookingFound", Culture); }
        }

        public static string NoCamera
        {
            get { return ResourceManager.GetString("NoCamera", Culture); }
        }

        public static string NoCameraAvailable
        {
            get { return ResourceManager.GetString("NoCameraAvailable", Culture); }
        }

        public static string NoDataFound
        {
            get { return ResourceManager.GetString("NoDataFound", Culture); }
        }

        public static string NoExpired
        {
            get { return ResourceManager.GetString("NoExpired", Culture); }
        }

        public static string NoHistoryFound
        {
            get { return ResourceManager.GetString("NoHistoryFound", Culture); }
        }

        public static string NoItemCart
        {
            get { return ResourceManager.GetString("NoItemCart", Culture); }
        }

        public static string NoNotificationFound
        {
            get { return ResourceManager.GetString("NoNotificationFound", Culture); }
        }

        public static string NoVouchers
        {
            get { return ResourceManager.GetString("NoVouchers", Culture); }
        }

        public static string NotAvailableNow
        {
            get { return ResourceManager.GetString("NotAvailableNow", Culture); }
        }

        public static string NotNow
        {
            get { return ResourceManager.GetString("NotNow", Culture); }
        }

        public static string NotSupported
        {
            get { return ResourceManager.GetString("NotSupported", Culture); }
        }

        public static string Notification
        {
            get { return ResourceManager.GetString("Notification", Culture); }
        }

        public static string OK
        {
            get { return ResourceManager.GetString("OK", Culture); }
        }

        public static string OpeningTomorrow
        {
            get { return ResourceManager.GetString("OpeningTomorrow", Culture); }
        }

        public static string OperatingHours
        {
            get { return ResourceManager.GetString("OperatingHours", Culture); }
        }

        public static string Others
        {
            get { return ResourceManager.GetString("Others", Culture); }
        }

        public static string PassConfirmPassNotSame
        {
            get { return ResourceManager.GetString("PassConfirmPassNotSame", Culture); }
        }

        public static string PassMin6
        {
            get { return ResourceManager.GetString("PassMin6", Culture); }
        }

        public static string Password
        {
            get { return ResourceManager.GetString("Password", Culture); }
        }

        public static string PayNow
        {
            get { return ResourceManager.GetString("PayNow", Culture); }
        }

        public static string Pending
        {
            get { return ResourceManager.GetString("Pending", Culture); }
        }

        public static string PickPhoto
        {
            get { return ResourceManager.GetString("PickPhoto", Culture); }
        }

        public static string PleaseSelectReceiveMethod
        {
            get { return ResourceManager.GetString("PleaseSelectReceiveMethod", Culture); }
        }

        public static string PleaseWait
        {
            get { return ResourceManager.GetString("PleaseWait", Culture); }
        }

        public static string PointHistory
        {
            get { return ResourceManager.GetString("PointHistory", Culture); }
        }

        public static string Points
        {
            get { return ResourceManager.GetString("Points", Culture); }
        }

        public static string PreOrder
        {
            get { return ResourceManager.GetString("PreOrder", Culture); }
        }

        public static string PremiumMultiplierRate
        {
            get { return ResourceManager.GetString("PremiumMultiplierRate", Culture); }
        }

        public static string PrivacyPolicy
        {
            get { return ResourceManager.GetString("PrivacyPolicy", Culture); }
        }

        public static string Products
        {
            get { return ResourceManager.GetString("Products", Culture); }
        }

        public static string Profile
        {
            get { return ResourceManager.GetString("Profile", Culture); }
        }

        public static string ProfileFailToUpdate
        {
            get { return ResourceManager.GetString("ProfileFailToUpdate", Culture); }
        }

        public static string ProfileUpdateSuccessfully
        {
            get { return ResourceManager.GetString("ProfileUpdateSuccessfully", Culture); }
        }

        public static string ProvideBirthdayReasons
        {
            get { return ResourceManager.GetString("ProvideBirthdayReasons", Culture); }
        }

        public static string ReadTncAndPrivacyPolicy
        {
            get { return ResourceManager.GetString("ReadTncAndPrivacyPolicy", Culture); }
        }

        public static string RedeemNow
        {
            get { return ResourceManager.GetString("RedeemNow", Culture); }
        }

        public static string Redeemed
        {
            get { return ResourceManager.GetString("Redeemed", Culture); }
        }

        public static string ReferralCode
        {
            get { return ResourceManager.GetString("ReferralCode", Culture); }
        }

        public static string Rejected
        {
            get { return ResourceManager.GetString("Rejected", Culture); }
        }

        public static string RemoveFromCart
        {
            get { return ResourceManager.GetString("RemoveFromCart", Culture); }
        }

        public static string RequiredAllInfo
        {
            get { return ResourceManager.GetString("RequiredAllInfo", Culture); }
        }

        public static string Reservation
        {
            get { return ResourceManager.GetString("Reservation", Culture); }
        }

        public static string ReturnAndRefundPolicy
        {
            get { return ResourceManager.GetString("ReturnAndRefundPolicy", Culture); }
        }

        public static string RewardPointWhenYouSpend
        {
            get { return ResourceManager.GetString("RewardPointWhenYouSpend", Culture); }
        }

        public static string Save
        {
            get { return ResourceManager.GetString("Save", Culture); }
        }

        public static string SaveChanges
        {
            get { return ResourceManager.GetString("SaveChanges", Culture); }
        }

        public static string SelectDate
        {
            get { return ResourceManager.GetString("SelectDate", Culture); }
        }

        public static string SelectDeliveryAddress
        {
            get { return ResourceManager.GetString("SelectDeliveryAddress", Culture); }
        }

        public static string SelectLocation
        {
            get { return ResourceManager.GetString("SelectLocation", Culture); }
        }

        public static string SelectReceiveMethod
        {
            get { return ResourceManager.GetString("SelectReceiveMethod", Culture); }
        }

        public static string SelectTime
        {
            get { return ResourceManager.GetString("SelectTime", Culture); }
        }

        public static string SelectanArea
        {
            get { return ResourceManager.GetString("SelectanArea", Culture); }
        }

        public static string SelfPickUp
        {
            get { return ResourceManager.GetString("SelfPickUp", Culture); }
        }

        public static string ServiceTax
        {
            get { return ResourceManager.GetString("ServiceTax", Culture); }
        }

        public static string Services
        {
            get { return ResourceManager.GetString("Services", Culture); }
        }

        public static string ShareDownloadLinkTo
        {
            get { return ResourceManager.GetString("ShareDownloadLinkTo", Culture); }
        }

        public static string ShareToFriendMessage
        {
            get { return ResourceManager.GetString("ShareToFriendMessage", Culture); }
        }

        public static string ShareWithFriends
        {
            get { return ResourceManager.GetString("ShareWithFriends", Culture); }
        }

        public static string ShopClose
        {
            get { return ResourceManager.GetString("ShopClose", Culture); }
        }

        public static string SignUp
        {
            get { return ResourceManager.GetString("SignUp", Culture); }
        }

        public static string SignUpNow
        {
            get { return ResourceManager.GetString("SignUpNow", Culture); }
        }

        public static string SomethingWentWrong
        {
            get { return ResourceManager.GetString("SomethingWentWrong", Culture); }
        }

        public static string SomethingWrong
        {
            get { return ResourceManager.GetString("SomethingWrong", Culture); }
        }

        public static string SpinAndWin
        {
            get { return ResourceManager.GetString("SpinAndWin", Culture); }
        }

        public static string Success
        {
            get { return ResourceManager.GetString("Success", Culture); }
        }

        public static string SureToRedeem
        {
            get { return ResourceManager.GetString("SureToRedeem", Culture); }
        }

        public static string Temporarilyclosed
        {
            get { return ResourceManager.GetString("Temporarilyclosed", Culture); }
        }

        public static string TermofService
        {
            get { return ResourceManager.GetString("TermofService", Culture); }
        }

        public static string TermsAndCondition
        {
            get { return ResourceManager.GetString("TermsAndCondition", Culture); }
        }

        public static string TermsAndPolicy
        {
            get { return ResourceManager.GetString("TermsAndPolicy", Culture); }
        }

        public static string TermsAndServices
        {
            get { return ResourceManager.GetString("TermsAndServices", Culture); }
        }

        public static string TierBenefits
        {
            get { return ResourceManager.GetString("TierBenefits", Culture); }
        }

        public static string Total
        {
            get { return ResourceManager.GetString("Total", Culture); }
        }

        public static string Type
        {
            get { return ResourceManager.GetString("Type", Culture); }
        }

        public static string UhOh
        {
            get { return ResourceManager.GetString("UhOh", Culture); }
        }

        public static string Valid
        {
            get { return ResourceManager.GetString("Valid", Culture); }
        }

        public static string ValidTill
        {
            get { return ResourceManager.GetString("ValidTill", Culture); }
        }

        public static string ViewAllRewards
        {
            get { return ResourceManager.GetString("ViewAllRewards", Culture); }
        }

        public static string ViewMore
        {
            get { return ResourceManager.GetString("ViewMore", Culture); }
        }

        public static string ViewRedeemableLocations
        {
            get { return ResourceManager.GetString("ViewRedeemableLocations", Culture); }
        }

        public static string VoucherWallet
        {
            get { return ResourceManager.GetString("VoucherWallet", Culture); }
        }

        public static string WhyNeedBirthday
        {
            get { return ResourceManager.GetString("WhyNeedBirthday", Culture); }
        }

        public static string Yes
        {
            get { return ResourceManager.GetString("Yes", Culture); }
        }

        public static string YouAreIn
        {
            get { return ResourceManager.GetString("YouAreIn", Culture); }
        }

        public static string YouHave
        {
            get { return ResourceManager.GetString("YouHave", Culture); }
        }

        public static string YouWon
        {
            get { return ResourceManager.GetString("YouWon", Culture); }
        }

        public static string and
        {
            get { return ResourceManager.GetString("and", Culture); }
        }

        public static string mins
        {
            get { return ResourceManager.GetString("mins", Culture); }
        }

        public static string spin
        {
            get { return ResourceManager.GetString("spin", Culture); }
        }
    }
}
