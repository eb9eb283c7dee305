// Stands in for the app's backend: the answer shapes the app's DTOs deserialize (names matched
// case-insensitively by the app, enums as numbers, dates in UTC, product prices as "0.00" strings,
// lists never null).
using System.Globalization;

namespace VisitorApi
{
    public class Views
    {
        private readonly State _s;

        public Views(State state)
        {
            _s = state;
        }

        public static string Money(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public object Branch(Branch b)
        {
            var today = DateTime.UtcNow.Date;
            return new
            {
                b.Id,
                b.Name,
                b.Address,
                b.Tagline,
                b.LogoUrl,
                b.SubIndustryId,
                b.SubIndustryName,
                b.Latitude,
                b.Longitude,
                OperationHours = b.OperationHours.Select(h => new
                {
                    h.DayOfWeek,
                    OpenTime = DateTime.SpecifyKind(today + h.OpenTime, DateTimeKind.Utc),
                    CloseTime = DateTime.SpecifyKind(today + h.CloseTime, DateTimeKind.Utc)
                }).ToList()
            };
        }

        public object Product(Product p, int bookedQuantity = 0)
        {
            var category = _s.Categories.FirstOrDefault(c => c.Id == p.CategoryId);
            return new
            {
                p.Id,
                p.Name,
                p.ShortDesc,
                p.FullDesc,
                p.ImageUrls,
                SellingPrice = Money(p.SellingPrice),
                OriginalPrice = Money(p.OriginalPrice),
                p.IsOriginalPriceShow,
                p.IsTaxFree,
                p.ProductType,
                p.DurationInMinute,
                p.UnitType,
                p.Weight,
                p.Width,
                p.Height,
                p.Length,
                CompanyBranchId = p.BranchId,
                BookedQuantity = bookedQuantity,
                p.Contacts,
                ProductCategoty = category == null ? null : new { category.Id, category.Code, category.Name, category.DisplayOrder }
            };
        }

        /// <summary>A claimed freebie, shown as a product line of type Freebie.</summary>
        public object FreebieLine(Freebie f, int branchId)
        {
            return new
            {
                f.Id,
                f.Name,
                f.ShortDesc,
                f.FullDesc,
                ImageUrls = new List<string> { f.ImageUrl },
                SellingPrice = Money(0),
                OriginalPrice = Money(0),
                IsOriginalPriceShow = false,
                IsTaxFree = true,
                ProductType = 4,
                DurationInMinute = 0,
                UnitType = "",
                Weight = 0m,
                Width = 0m,
                Height = 0m,
                Length = 0m,
                CompanyBranchId = branchId,
                BookedQuantity = 1,
                Contacts = new List<Contact>(),
                ProductCategoty = (object)null
            };
        }

        public object Staff(Staff s)
        {
            return new
            {
                s.Id,
                s.Name,
                s.IsMale,
                s.JoinedDate,
                s.AllowedAppoint,
                s.StaffNo,
                CompanyBranchId = s.BranchId,
                s.PhotoUrl,
                s.JobTitle
            };
        }

        public object User(User u)
        {
            return new
            {
                Username = u.Email,
                u.UserId,
                u.Email,
                u.FirstName,
                u.LastName,
                u.IcPassport,
                u.Phone,
                u.Location,
                IsAdmin = false,
                u.CompanyId,
                u.ProfileImageUrl,
                u.IntroducerCode,
                u.Birthday
            };
        }

        public object Appointment(Appointment a)
        {
            var branch = _s.Branches.FirstOrDefault(b => b.Id == a.BranchId);
            var staff = a.StaffId == null ? null : _s.Staff.FirstOrDefault(s => s.Id == a.StaffId);
            var user = _s.UserBySub(a.Sub);
            var products = new List<object>();
            foreach (var line in a.Lines)
            {
                var p = _s.Products.FirstOrDefault(x => x.Id == line.ProductId);
                if (p != null) products.Add(Product(p, line.Quantity));
            }
            if (a.FreebieIds.Count > 0)
            {
                var freebies = _s.MembershipPlans.SelectMany(m => m.Freebies).ToList();
                foreach (var id in a.FreebieIds)
                {
                    var f = freebies.FirstOrDefault(x => x.Id == id);
                    if (f != null) products.Add(FreebieLine(f, a.BranchId));
                }
            }
            string location = branch?.Name;
            if (a.DeliveryAddressId > 0)
            {
                var address = _s.Addresses.FirstOrDefault(x => x.Id == a.DeliveryAddressId);
                if (address != null) location = address.Text;
            }
            return new
            {
                a.Id,
                Staff = staff == null ? null : Staff(staff),
                StartTime = (DateTime?)a.StartTime,
                EndTime = (DateTime?)a.EndTime,
                Remarks = a.Remarks ?? "",
                Products = products,
                a.FulfillmentMethod,
                a.FulfillmentStatus,
                a.AppointmentStatus,
                Location = location,
                UserAppSub = a.Sub,
                Appointer = user == null ? null : User(user),
                a.CreatedAt,
                a.BranchId,
                a.IsPaid,
                a.MemberDiscount,
                a.GrandTotal,
                a.DiscountValue,
                a.DeliveryFee
            };
        }

        public object Notice(Notice n, double? distance = null)
        {
            var branch = _s.Branches.FirstOrDefault(b => b.Id == n.BranchId);
            var company = _s.Companies.FirstOrDefault(c => c.Id == n.CompanyId);
            var product = n.ProductId == null ? null : _s.Products.FirstOrDefault(p => p.Id == n.ProductId);
            return new
            {
                n.NoticeId,
                n.Title,
                n.PreviewMessage,
                n.FullMessage,
                n.CreatedTime,
                n.Type,
                n.EventId,
                n.ImageMedia,
                n.Contacts,
                n.StartDateTime,
                n.EndDateTime,
                Product = product == null ? null : Product(product),
                n.IsLinkedMembership,
                Distance = distance ?? 0,
                BranchId = n.BranchId,
                BranchName = branch?.Name,
                BranchLatitude = branch?.Latitude ?? 0,
                BranchLongitude = branch?.Longitude ?? 0,
                CompanyNameDisplay = company?.Name,
                CompanyProfileId = n.CompanyId
            };
        }

        public object Voucher(Voucher v, string sub)
        {
            var branch = _s.Branches.FirstOrDefault(b => b.Id == v.CompanyBranchId);
            return new
            {
                AppSub = sub,
                VoucherCode = v.Code,
                v.CompanyBranchId,
                CompanyBranchName = branch?.Name ?? "All branches",
                v.Code,
                v.DiscountValue,
                v.MinSpendValue,
                v.MaxDiscountValue,
                v.IsPencentage,
                v.IsAutoApply,
                v.ExpiredAt,
                v.Title,
                v.VoucherType
            };
        }

        public object Address(Address a)
        {
            var state = _s.States.FirstOrDefault(s => s.Cities.Any(c => c.CityId == a.CityId));
            var city = state?.Cities.First(c => c.CityId == a.CityId);
            var user = _s.UserBySub(a.Sub);
            return new
            {
                a.Id,
                a.Label,
                Address = a.Text,
                a.PostalCode,
                a.CityId,
                city?.CityName,
                StateId = state?.StateId ?? 0,
                state?.StateName,
                AppSub = a.Sub,
                UserAccountId = user?.UserId.ToString()
            };
        }

        public object LoyaltyProduct(LoyaltyProduct p)
        {
            return new
            {
                p.Id,
                p.Name,
                p.Desc,
                p.TNC,
                p.PhotoUrls,
                p.RedeemPoint,
                p.PromotionRedeemPoint,
                p.RedeemableLocation,
                p.StartDate,
                p.EndDate
            };
        }

        public object Event(EventInfo e, string sub)
        {
            return new
            {
                e.EventId,
                e.Title,
                EventTimeSlots = e.EventTimeSlots.Select(t => new { e.EventId, t.StartTime, t.EndTime }).ToList(),
                e.MaxCapacity,
                CurrentNumberofParticipant = e.Registered.Count,
                CurrentNumberofRegister = e.Registered.Count,
                e.Floor,
                e.Room,
                e.Description,
                EventOrganisers = new List<object>(),
                e.IsWifiProvided,
                e.ImageUrl,
                Status = sub != null && e.Registered.Contains(sub) ? 1 : 0,
                FirstEventDateTimeFrom = e.EventTimeSlots.Select(t => t.StartTime).DefaultIfEmpty(DateTime.UtcNow).Min()
            };
        }

        public object Visit(Visit v)
        {
            var user = _s.UserBySub(v.Sub);
            return new
            {
                v.Id,
                v.VisitReason,
                Block = "",
                Floor = "",
                Unit = "",
                v.Status,
                v.DateTimeFrom,
                v.DateTimeTo,
                DateFromTo = v.DateTimeFrom.Date == v.DateTimeTo.Date ? $"{v.DateTimeFrom:dd MMM yyyy}" : $"{v.DateTimeFrom:dd MMM yyyy} - {v.DateTimeTo:dd MMM yyyy}",
                TimeFromTo = $"{v.DateTimeFrom:h:mm tt} - {v.DateTimeTo:h:mm tt}",
                v.Remarks,
                v.Hostname,
                v.CompanyName,
                Areas = new List<object>(),
                v.CreatedAt,
                QRUrl = "",
                UserPhotoUrl = user?.ProfileImageUrl,
                UserFirstName = user?.FirstName,
                UserLastName = user?.LastName,
                UserIdentityNo = user?.IcPassport,
                UserPhone = user?.Phone,
                UserSub = v.Sub,
                VisitorName = user == null ? null : (user.FirstName + " " + user.LastName).Trim()
            };
        }
    }
}
