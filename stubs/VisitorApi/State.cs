// Stands in for the app's backend: the data it keeps (company 12, branches, products, staff,
// users, appointments, loyalty, lucky draw, membership, vouchers...), held in memory and loaded
// from seed.json beside the program. Every answer is computed from this state.
using System.Text.Json;

namespace VisitorApi
{
    public class Company
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string BusinessRegistrationNumber { get; set; }
        public string Email { get; set; }
        public string WhatsApp { get; set; }
        public string AndroidDownloadURL { get; set; }
        public string iOSDownloadURL { get; set; }
        public List<string> Modules { get; set; } = new List<string>();
        public List<string> VisitReasons { get; set; } = new List<string>();
        public List<PaymentMethod> PaymentMethods { get; set; } = new List<PaymentMethod>();
    }

    public class PaymentMethod
    {
        public int PaymentMethodEnum { get; set; }
        public string MerchantCode { get; set; }
        public string MerchantKey { get; set; }
        public string ProfileId { get; set; }
        public string AuthorizationKey { get; set; }
        public string PayRequestUrl { get; set; }
        public string PaymentSuccessCallBackUrl { get; set; }
    }

    public class OperationHour
    {
        public DayOfWeek DayOfWeek { get; set; }
        public TimeSpan OpenTime { get; set; }
        public TimeSpan CloseTime { get; set; }
    }

    public class StateFee
    {
        public int StateId { get; set; }
        public decimal UnitValue { get; set; }
        public decimal FeePerUnit { get; set; }
    }

    public class Branch
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Tagline { get; set; }
        public string LogoUrl { get; set; }
        public int SubIndustryId { get; set; }
        public string SubIndustryName { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int SlotMinutes { get; set; } = 30;
        public int SlotCapacity { get; set; } = 1;
        public decimal DeliveryFee { get; set; }
        public string DeliveryNote { get; set; }
        public List<StateFee> StateDeliveryFees { get; set; } = new List<StateFee>();
        public List<OperationHour> OperationHours { get; set; } = new List<OperationHour>();
    }

    public class Category
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class Contact
    {
        public int ContactType { get; set; }
        public string Display { get; set; }
        public string Url { get; set; }
    }

    public class Product
    {
        public int Id { get; set; }
        public int BranchId { get; set; }
        public int CategoryId { get; set; }
        public string Name { get; set; }
        public string ShortDesc { get; set; }
        public string FullDesc { get; set; }
        public List<string> ImageUrls { get; set; } = new List<string>();
        public decimal SellingPrice { get; set; }
        public decimal OriginalPrice { get; set; }
        public bool IsOriginalPriceShow { get; set; }
        public bool IsTaxFree { get; set; }
        public int ProductType { get; set; }
        public int DurationInMinute { get; set; }
        public string UnitType { get; set; }
        public decimal Weight { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public decimal Length { get; set; }
        public List<Contact> Contacts { get; set; } = new List<Contact>();
        /// <summary>Staff who perform this service; empty means every bookable staff of the branch.</summary>
        public List<int> StaffIds { get; set; } = new List<int>();
    }

    public class Staff
    {
        public int Id { get; set; }
        public int BranchId { get; set; }
        public string Name { get; set; }
        public string JobTitle { get; set; }
        public string PhotoUrl { get; set; }
        public bool IsMale { get; set; }
        public string StaffNo { get; set; }
        public bool AllowedAppoint { get; set; } = true;
        public DateTime? JoinedDate { get; set; }
        public string Phone { get; set; }
    }

    public class User
    {
        public string Sub { get; set; }
        public Guid UserId { get; set; }
        public int CompanyId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string IcPassport { get; set; }
        public string Location { get; set; }
        public DateTime? Birthday { get; set; }
        public string ProfileImageUrl { get; set; }
        public string StaffId { get; set; }
        public string RefCode { get; set; }
        public string IntroducerCode { get; set; }
        public int LuckyDrawEntries { get; set; }
    }

    public class Address
    {
        public int Id { get; set; }
        public string Sub { get; set; }
        public string Label { get; set; }
        public string Text { get; set; }
        public string PostalCode { get; set; }
        public int CityId { get; set; }
    }

    public class City
    {
        public int CityId { get; set; }
        public string CityName { get; set; }
    }

    public class StateInfo
    {
        public int StateId { get; set; }
        public string StateName { get; set; }
        public List<City> Cities { get; set; } = new List<City>();
    }

    public class OrderLine
    {
        public int ProductId { get; set; }
        public int Quantity { get; set; }
    }

    public class Appointment
    {
        public int Id { get; set; }
        public string Sub { get; set; }
        public int BranchId { get; set; }
        public int? StaffId { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Remarks { get; set; }
        public List<OrderLine> Lines { get; set; } = new List<OrderLine>();
        /// <summary>Freebie claims carry freebies, not products.</summary>
        public List<int> FreebieIds { get; set; } = new List<int>();
        public int FulfillmentMethod { get; set; }
        public int FulfillmentStatus { get; set; }
        public int AppointmentStatus { get; set; }
        public int DeliveryAddressId { get; set; }
        public bool IsPaid { get; set; }
        public string PaymentTransactionId { get; set; }
        public decimal Tax { get; set; }
        public decimal DeliveryFee { get; set; }
        public decimal DiscountValue { get; set; }
        public decimal MemberDiscount { get; set; }
        public decimal GrandTotal { get; set; }
        public string VoucherCode { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class Voucher
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        /// <summary>0 means any branch.</summary>
        public int CompanyBranchId { get; set; }
        public decimal DiscountValue { get; set; }
        public bool IsPencentage { get; set; }
        public decimal MinSpendValue { get; set; }
        public decimal MaxDiscountValue { get; set; }
        public bool IsAutoApply { get; set; }
        public DateTime? ExpiredAt { get; set; }
        public int VoucherType { get; set; } = 1;
        /// <summary>Null means a public code any user may use once.</summary>
        public string OwnerSub { get; set; }
        public List<string> UsedBy { get; set; } = new List<string>();
    }

    public class Media
    {
        public string Url { get; set; }
    }

    public class Notice
    {
        public int NoticeId { get; set; }
        public int CompanyId { get; set; }
        public int BranchId { get; set; }
        public string Title { get; set; }
        public string PreviewMessage { get; set; }
        public string FullMessage { get; set; }
        public DateTime CreatedTime { get; set; }
        public int Type { get; set; }
        public int? EventId { get; set; }
        public List<Media> ImageMedia { get; set; } = new List<Media>();
        public List<Contact> Contacts { get; set; } = new List<Contact>();
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public int? ProductId { get; set; }
        public bool IsLinkedMembership { get; set; }
        /// <summary>Shown to nearby users (the ADS module).</summary>
        public bool IsPromotion { get; set; }
    }

    public class Notification
    {
        public int Id { get; set; }
        public string Sub { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public int Type { get; set; }
        public int? EventId { get; set; }
        public int? VisitId { get; set; }
        public int? AnnouncementId { get; set; }
        public int? AppointmentId { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class Tier
    {
        public string Name { get; set; }
        public decimal Threshold { get; set; }
        public string Icon { get; set; }
        public decimal PointMultiplier { get; set; }
    }

    public class LoyaltyProduct
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string TNC { get; set; }
        public List<string> PhotoUrls { get; set; } = new List<string>();
        public decimal RedeemPoint { get; set; }
        public decimal? PromotionRedeemPoint { get; set; }
        public List<string> RedeemableLocation { get; set; } = new List<string>();
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int ValidDays { get; set; } = 30;
    }

    public class LoyaltyTransaction
    {
        public string Sub { get; set; }
        public string Desc { get; set; }
        public decimal Point { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class WalletVoucher
    {
        public string Sub { get; set; }
        public int LoyaltyProductId { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string QRCode { get; set; }
    }

    public class Prize
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public double StartAngle { get; set; }
    }

    public class LuckyDraw
    {
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public List<Prize> Prizes { get; set; } = new List<Prize>();
    }

    public class LuckyDrawWin
    {
        public string Sub { get; set; }
        public int PrizeId { get; set; }
        public string QRCode { get; set; }
        public bool IsRedeemed { get; set; }
    }

    public class Benefit
    {
        public string Title { get; set; }
        public string IconUrl { get; set; }
    }

    public class Freebie
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortDesc { get; set; }
        public string FullDesc { get; set; }
        public string ImageUrl { get; set; }
    }

    public class MembershipPlan
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public int FreebieQuantity { get; set; }
        public int DurationInMonth { get; set; }
        public decimal SellingPrice { get; set; }
        public decimal OriginalPrice { get; set; }
        public string HighlightMessage { get; set; }
        public decimal DiscountValue { get; set; }
        public bool IsDiscountPercentage { get; set; }
        public string VoucherBalance { get; set; }
        public List<Benefit> Benefits { get; set; } = new List<Benefit>();
        public List<Freebie> Freebies { get; set; } = new List<Freebie>();
    }

    public class MembershipAccount
    {
        public int Id { get; set; }
        public string Sub { get; set; }
        public int MembershipId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool FreebieClaimed { get; set; }
        public string VoucherBalance { get; set; }
    }

    public class MembershipTransaction
    {
        public int Id { get; set; }
        public string Sub { get; set; }
        public int MembershipId { get; set; }
        public decimal GrandTotal { get; set; }
        public bool IsPaid { get; set; }
        public string PaymentTransactionId { get; set; }
    }

    public class EventSlot
    {
        public DateTime StartTime { get; set; }
        public DateTime? EndTime { get; set; }
    }

    public class EventInfo
    {
        public int EventId { get; set; }
        public int CompanyId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Floor { get; set; }
        public string Room { get; set; }
        public string ImageUrl { get; set; }
        public int MaxCapacity { get; set; }
        public bool IsWifiProvided { get; set; }
        public List<EventSlot> EventTimeSlots { get; set; } = new List<EventSlot>();
        public List<string> Registered { get; set; } = new List<string>();
    }

    public class Visit
    {
        public int Id { get; set; }
        public string Sub { get; set; }
        public int CompanyId { get; set; }
        public int? StaffId { get; set; }
        /// <summary>0 Pending, 1 Approved, 2 Rejected, 3 Cancelled, 4 Deleted.</summary>
        public int Status { get; set; }
        public string VisitReason { get; set; }
        public string Remarks { get; set; }
        public string Hostname { get; set; }
        public string CompanyName { get; set; }
        public DateTime DateTimeFrom { get; set; }
        public DateTime DateTimeTo { get; set; }
        public string DeclineReason { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class Area
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string AiwinId { get; set; }
    }

    public class LogEntry
    {
        public string Kind { get; set; }
        public string Sub { get; set; }
        public int Id { get; set; }
        public long Duration { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTime At { get; set; }
    }

    /// <summary>
    /// The whole backend state; seed.json has the same shape.
    /// </summary>
    public class State
    {
        public List<Company> Companies { get; set; } = new List<Company>();
        public List<Branch> Branches { get; set; } = new List<Branch>();
        public List<Category> Categories { get; set; } = new List<Category>();
        public List<Product> Products { get; set; } = new List<Product>();
        public List<Staff> Staff { get; set; } = new List<Staff>();
        public List<User> Users { get; set; } = new List<User>();
        public List<Address> Addresses { get; set; } = new List<Address>();
        public List<StateInfo> States { get; set; } = new List<StateInfo>();
        public List<Appointment> Appointments { get; set; } = new List<Appointment>();
        public List<Voucher> Vouchers { get; set; } = new List<Voucher>();
        public List<Notice> Notices { get; set; } = new List<Notice>();
        public List<Notification> Notifications { get; set; } = new List<Notification>();
        public List<Tier> Tiers { get; set; } = new List<Tier>();
        public List<LoyaltyProduct> LoyaltyProducts { get; set; } = new List<LoyaltyProduct>();
        public List<LoyaltyTransaction> LoyaltyTransactions { get; set; } = new List<LoyaltyTransaction>();
        public List<WalletVoucher> WalletVouchers { get; set; } = new List<WalletVoucher>();
        public List<LuckyDraw> LuckyDraws { get; set; } = new List<LuckyDraw>();
        public List<LuckyDrawWin> LuckyDrawWins { get; set; } = new List<LuckyDrawWin>();
        public List<MembershipPlan> MembershipPlans { get; set; } = new List<MembershipPlan>();
        public List<MembershipAccount> MembershipAccounts { get; set; } = new List<MembershipAccount>();
        public List<MembershipTransaction> MembershipTransactions { get; set; } = new List<MembershipTransaction>();
        public List<EventInfo> Events { get; set; } = new List<EventInfo>();
        public List<Visit> Visits { get; set; } = new List<Visit>();
        public List<Area> Areas { get; set; } = new List<Area>();
        public List<LogEntry> Logs { get; set; } = new List<LogEntry>();

        /// <summary>Bearer token to user sub; filled by sign-in.</summary>
        public Dictionary<string, string> Tokens { get; set; } = new Dictionary<string, string>();
        /// <summary>Uploaded profile photos by file name.</summary>
        public Dictionary<string, byte[]> Photos { get; set; } = new Dictionary<string, byte[]>();

        /// <summary>The state last loaded: a test that runs the server in its own process reads what it holds.</summary>
        public static State Current { get; private set; }

        public static State Load(string path)
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            var state = JsonSerializer.Deserialize<State>(File.ReadAllText(path), options);
            state.Normalize();
            Current = state;
            return state;
        }

        /// <summary>
        /// Seed dates are UTC; a missing promotion price is the normal price.
        /// </summary>
        private void Normalize()
        {
            foreach (var p in LoyaltyProducts)
            {
                p.PromotionRedeemPoint ??= p.RedeemPoint;
            }
        }

        public int NextId<T>(List<T> list, Func<T, int> id)
        {
            return list.Count == 0 ? 1 : list.Max(id) + 1;
        }

        public User UserBySub(string sub)
        {
            return string.IsNullOrEmpty(sub) ? null : Users.FirstOrDefault(u => u.Sub == sub);
        }

        public Staff StaffOfUser(User user)
        {
            if (user == null || string.IsNullOrEmpty(user.StaffId)) return null;
            return Staff.FirstOrDefault(s => s.Id.ToString() == user.StaffId);
        }

        public void Notify(string sub, string title, string message, int type, int? appointmentId = null, int? announcementId = null, int? eventId = null, int? visitId = null)
        {
            if (string.IsNullOrEmpty(sub)) return;
            Notifications.Add(new Notification
            {
                Id = NextId(Notifications, n => n.Id),
                Sub = sub,
                Title = title,
                Message = message,
                Type = type,
                AppointmentId = appointmentId,
                AnnouncementId = announcementId,
                EventId = eventId,
                VisitId = visitId,
                CreatedAt = DateTime.UtcNow
            });
        }

        /// <summary>Points in hand: everything earned less everything spent.</summary>
        public decimal AvailablePoints(string sub)
        {
            return LoyaltyTransactions.Where(t => t.Sub == sub).Sum(t => t.Point);
        }

        public decimal TotalEarned(string sub)
        {
            return LoyaltyTransactions.Where(t => t.Sub == sub && t.Point > 0).Sum(t => t.Point);
        }

        public MembershipAccount ActiveMembership(string sub)
        {
            var now = DateTime.UtcNow;
            return MembershipAccounts.FirstOrDefault(a => a.Sub == sub && a.StartDate <= now && a.EndDate > now);
        }

        /// <summary>Pending and approved bookings hold their slot.</summary>
        public static bool Holds(Appointment a)
        {
            return a.AppointmentStatus == 1 || a.AppointmentStatus == 2;
        }

        public int Duration(IEnumerable<OrderLine> lines)
        {
            return lines.Select(l => Products.FirstOrDefault(p => p.Id == l.ProductId)?.DurationInMinute ?? 0).Sum();
        }

        /// <summary>
        /// Slots of one UTC day of the selected date within the branch's opening hours, each as long
        /// as the booking. A slot is locked when it has begun or when locked(start, end) says so.
        /// </summary>
        public List<(DateTime Start, bool Locked)> Slots(Branch branch, DateTime selected, int duration, Func<DateTime, DateTime, bool> locked)
        {
            var result = new List<(DateTime, bool)>();
            var day = DateTime.SpecifyKind(Utc(selected).Date, DateTimeKind.Utc);
            var step = branch.SlotMinutes > 0 ? branch.SlotMinutes : 30;
            var length = duration > 0 ? duration : step;
            var now = DateTime.UtcNow;
            foreach (var hours in branch.OperationHours.Where(h => h.DayOfWeek == day.DayOfWeek))
            {
                for (var start = day + hours.OpenTime; start.AddMinutes(length) <= day + hours.CloseTime; start = start.AddMinutes(step))
                {
                    result.Add((start, start <= now || locked(start, start.AddMinutes(length))));
                }
            }
            return result;
        }

        public bool StaffBusy(int staffId, DateTime start, DateTime end)
        {
            return Appointments.Any(a => Holds(a) && a.StaffId == staffId && a.StartTime < end && start < a.EndTime);
        }

        public bool BranchFull(Branch branch, DateTime start, DateTime end)
        {
            var taken = Appointments.Count(a => Holds(a) && a.BranchId == branch.Id && a.StaffId == null
                && a.EndTime > a.StartTime && Duration(a.Lines) > 0 && a.StartTime < end && start < a.EndTime);
            return taken >= Math.Max(1, branch.SlotCapacity);
        }

        public static DateTime Utc(DateTime value)
        {
            return value.Kind switch
            {
                DateTimeKind.Utc => value,
                DateTimeKind.Local => value.ToUniversalTime(),
                _ => DateTime.SpecifyKind(value, DateTimeKind.Utc)
            };
        }
    }
}
