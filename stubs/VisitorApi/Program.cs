// Stands in for the app's backend API (the api/v1/... and api/v2/... routes the app's services
// call): an ASP.NET Core minimal API on loopback that keeps its state in memory, starting from
// seed.json beside it. Start: dotnet run --project stubs/VisitorApi -- --urls http://127.0.0.1:5080
using System.Globalization;
using VisitorApi;

// Answers each route from in-memory state loaded once from the seed file, through a single shared
// State object and a Views object that shapes the replies. Each route registered with Get or Post
// goes through Run, which reads the request into a Req and calls the handler while holding a lock
// on that state, so handlers never run at the same time. Run sends any answer that is not already
// an IResult as JSON, while failures come back as plain text with their status code, 400 unless
// given. Login stores a new GUID token against the user's Sub, and later handlers find the caller
// through that Sub. The profile image route skips Run and takes the same lock itself.
var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

var S = State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
var V = new Views(S);
var random = new Random();

IResult Fail(string message, int status = 400) => Results.Text(message, "text/plain", statusCode: status);

async Task Run(HttpContext context, Func<Req, object> handler)
{
    var req = await Req.Read(context, S);
    IResult result;
    lock (S)
    {
        var answer = handler(req);
        result = answer as IResult ?? Results.Json(answer);
    }
    await result.ExecuteAsync(context);
}

void Get(string path, Func<Req, object> handler) => app.MapGet(path, (HttpContext c) => Run(c, handler));
void Post(string path, Func<Req, object> handler) => app.MapPost(path, (HttpContext c) => Run(c, handler));

int CompanyOf(Req r, params string[] names)
{
    foreach (var name in names)
    {
        var id = r.Body.IntOrNull(name) ?? (int.TryParse(r.Query(name), out var q) ? q : (int?)null);
        if (id > 0) return id.Value;
    }
    return S.Companies.First().Id;
}

Company CompanyById(int id) => S.Companies.FirstOrDefault(c => c.Id == id);
Branch BranchById(int id) => S.Branches.FirstOrDefault(b => b.Id == id);
string NewCode() => Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();

// ---------------------------------------------------------------- application
Get("api/v1/application/GetApplicationModule", r => CompanyById(r.QueryInt("companyId"))?.Modules ?? new List<string>());
Get("api/v1/application/GetAppDownloadLink", r =>
{
    var c = CompanyById(r.QueryInt("companyId"));
    return c == null ? Fail("Company not found", 404) : new { c.AndroidDownloadURL, c.iOSDownloadURL };
});
Get("api/v1/application/download", r =>
{
    var c = CompanyById(r.QueryInt("c"));
    return c == null ? Fail("Company not found", 404) : Results.Text(c.AndroidDownloadURL);
});

// ---------------------------------------------------------------- user
object Session(User u)
{
    var token = Guid.NewGuid().ToString("N");
    S.Tokens[token] = u.Sub;
    return new
    {
        u.Sub,
        Token = token,
        UserId = u.UserId.ToString(),
        TokenExpirationDateTime = DateTime.UtcNow.AddDays(30),
        u.StaffId,
        CompanyId = u.CompanyId.ToString(),
        u.RefCode
    };
}

User FindByLogin(string login, int companyId)
{
    if (string.IsNullOrEmpty(login)) return null;
    return S.Users.FirstOrDefault(u => string.Equals(u.Email, login.Trim(), StringComparison.OrdinalIgnoreCase)
        && (companyId <= 0 || u.CompanyId == companyId));
}

User Caller(Req r, params string[] names) => S.UserBySub(r.Sub(names.Length == 0 ? new[] { "Sub" } : names));

Post("api/v1/user/Login", r =>
{
    var login = r.Body.Str("Email") ?? r.Body.Str("Username");
    var user = FindByLogin(login, r.Body.Int("CompanyId"));
    if (user == null || user.Password != r.Body.Str("Password")) return Fail("Invalid email or password", 401);
    return Session(user);
});

Post("api/v1/user/Register", r =>
{
    var email = r.Body.Str("Email") ?? r.Body.Str("Username");
    var password = r.Body.Str("Password");
    var companyId = CompanyOf(r, "CompanyId");
    if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password)) return Fail("Email and password are required");
    if (FindByLogin(email, companyId) != null) return Fail("Email is already registered");
    var user = new User
    {
        Sub = Guid.NewGuid().ToString(),
        UserId = Guid.NewGuid(),
        CompanyId = companyId,
        Email = email.Trim(),
        Password = password,
        FirstName = r.Body.Str("FirstName"),
        LastName = r.Body.Str("LastName"),
        Phone = r.Body.Str("Phone"),
        IcPassport = r.Body.Str("IcPassport"),
        Birthday = r.Body.Date("Birthday"),
        IntroducerCode = r.Body.Str("IntroducerCode"),
        RefCode = NewCode().Substring(0, 6)
    };
    var photo = r.Files?.GetFile("FacePhoto");
    if (photo != null)
    {
        using var ms = new MemoryStream();
        photo.CopyTo(ms);
        user.ProfileImageUrl = user.Sub + ".jpg";
        S.Photos[user.ProfileImageUrl] = ms.ToArray();
    }
    S.Users.Add(user);
    return true;
});

Post("api/v1/user/GetUserInfo", r =>
{
    var user = Caller(r);
    return user == null ? Fail("User not found", 404) : V.User(user);
});

Post("api/v1/user/UpdateUserProfile", r =>
{
    var user = Caller(r, "Sub") ?? FindByLogin(r.Body.Str("Username") ?? r.Body.Str("Email"), r.Body.Int("CompanyId"));
    if (user == null) return Fail("User not found", 404);
    foreach (var field in new[] { "FirstName", "LastName", "Phone", "IcPassport", "Location" })
    {
        var value = r.Body.Str(field);
        if (value == null) continue;
        switch (field)
        {
            case "FirstName": user.FirstName = value; break;
            case "LastName": user.LastName = value; break;
            case "Phone": user.Phone = value; break;
            case "IcPassport": user.IcPassport = value; break;
            case "Location": user.Location = value; break;
        }
    }
    if (r.Body.Date("Birthday") is DateTime birthday) user.Birthday = birthday;
    var photo = r.Files?.GetFile("FacePhoto");
    if (photo != null)
    {
        using var ms = new MemoryStream();
        photo.CopyTo(ms);
        user.ProfileImageUrl = user.Sub + ".jpg";
        S.Photos[user.ProfileImageUrl] = ms.ToArray();
    }
    return true;
});

app.MapGet("MyProfileImages/{name}", (string name) =>
{
    lock (S)
    {
        return S.Photos.TryGetValue(name, out var bytes) ? Results.File(bytes, "image/jpeg") : Results.NotFound();
    }
});

Post("api/v1/user/ChangePassword", r =>
{
    var user = Caller(r, "Sub", "AppSub") ?? FindByLogin(r.Body.Str("Username") ?? r.Body.Str("Email"), r.Body.Int("CompanyId"));
    if (user == null) return Fail("User not found", 404);
    if (user.Password != r.Body.Str("OldPassword")) return Fail("Old password is wrong");
    var newPassword = r.Body.Str("NewPassword");
    if (string.IsNullOrEmpty(newPassword)) return Fail("New password is required");
    user.Password = newPassword;
    foreach (var token in S.Tokens.Where(t => t.Value == user.Sub).Select(t => t.Key).ToList()) S.Tokens.Remove(token);
    return true;
});

Post("api/v1/user/ResetPassword", r =>
{
    var email = r.Body.Str("email");
    var user = FindByLogin(email, r.Body.Int("CompanyId"));
    if (user == null) return Fail("Email not found", 404);
    user.Password = NewCode().Substring(0, 8);
    return new { user.Email, Password = user.Password, TemporaryPassword = user.Password };
});

object NotificationsOf(Req r)
{
    var sub = r.Sub("Sub");
    return S.Notifications.Where(n => sub != null && n.Sub == sub).OrderByDescending(n => n.CreatedAt).Select(n => new
    {
        Id = n.Id.ToString(),
        n.Title,
        n.Message,
        n.Type,
        n.EventId,
        n.VisitId,
        n.AnnouncementId,
        n.AppointmentId,
        n.CreatedAt
    }).ToList();
}

Post("api/v1/user/GetNotifications", NotificationsOf);
Post("api/v1/user/GetNotificationsByApplicationUser", NotificationsOf);

Get("api/v1/user/IsSelfiePhotoTaken", r =>
{
    var user = S.UserBySub(r.Query("sub") ?? r.TokenSub);
    return user != null && !string.IsNullOrEmpty(user.ProfileImageUrl);
});

Get("api/v1/user/CheckIsEmailValid", r =>
{
    var email = r.Query("email")?.Trim();
    var companyId = r.QueryInt("companyId");
    var apps = S.Users.Where(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase))
        .Select(u => CompanyById(u.CompanyId)).Where(c => c != null).Distinct()
        .Select(c => new { AppName = c.Name, AppLogo = S.Branches.FirstOrDefault(b => b.CompanyId == c.Id)?.LogoUrl }).ToList();
    return new
    {
        AppInfoList = apps,
        IsNewEmail = FindByLogin(email, companyId) == null,
        Email = email
    };
});

Post("api/v1/user/GetUserDeliveryAddress", r =>
{
    var sub = r.Sub("Sub", "AppSub");
    return S.Addresses.Where(a => sub != null && a.Sub == sub).Select(V.Address).ToList();
});

Post("api/v1/user/AddUserDeliveryAddress", r =>
{
    var user = Caller(r, "AppSub", "Sub");
    if (user == null) return Fail("User not found", 404);
    var address = new Address
    {
        Id = S.NextId(S.Addresses, a => a.Id),
        Sub = user.Sub,
        Label = r.Body.Str("Label"),
        Text = r.Body.Str("Address"),
        PostalCode = r.Body.Str("PostalCode"),
        CityId = r.Body.Int("CityId")
    };
    S.Addresses.Add(address);
    return true;
});

Post("api/v1/user/EditDeliveryAddress", r =>
{
    var sub = r.Sub("AppSub", "Sub");
    var address = S.Addresses.FirstOrDefault(a => a.Id == r.Body.Int("Id") && a.Sub == sub);
    if (address == null) return Fail("Address not found", 404);
    address.Label = r.Body.Str("Label") ?? address.Label;
    address.Text = r.Body.Str("Address") ?? address.Text;
    address.PostalCode = r.Body.Str("PostalCode") ?? address.PostalCode;
    if (r.Body.Int("CityId") > 0) address.CityId = r.Body.Int("CityId");
    return true;
});

Post("api/v1/user/RemoveDeliveryAddress", r =>
{
    var sub = r.Sub("AppSub", "Sub");
    var id = r.Body.IntOrNull("Id") ?? r.Body.IntOrNull("AddressId") ?? r.QueryInt("addressId");
    var address = S.Addresses.FirstOrDefault(a => a.Id == id && a.Sub == sub);
    if (address == null) return Fail("Address not found", 404);
    S.Addresses.Remove(address);
    return true;
});

Get("api/v1/user/GetStateCity", r => S.States);

Post("api/v1/user/DeleteAccount", r =>
{
    var user = Caller(r, "Sub", "AppSub") ?? FindByLogin(r.Body.Str("Username"), r.Body.Int("CompanyProfileId"));
    if (user == null) return Fail("User not found", 404);
    S.Users.Remove(user);
    S.Addresses.RemoveAll(a => a.Sub == user.Sub);
    foreach (var token in S.Tokens.Where(t => t.Value == user.Sub).Select(t => t.Key).ToList()) S.Tokens.Remove(token);
    return true;
});

// ---------------------------------------------------------------- company
Get("api/v1/company/GetCompanyBranchListInfo", r =>
{
    var companyId = r.QueryInt("companyId");
    return S.Branches.Where(b => b.CompanyId == companyId).Select(V.Branch).ToList();
});

Post("api/v1/company/GetBranchProductAndService", r =>
{
    var branchId = r.Body.Int("BranchId");
    return S.Products.Where(p => p.BranchId == branchId && p.ProductType != 4).Select(p => V.Product(p)).ToList();
});

Post("api/v1/company/GetServiceCrewByProductId", r =>
{
    var product = S.Products.FirstOrDefault(p => p.Id == r.Body.Int("Id"));
    if (product == null) return new List<object>();
    return S.Staff.Where(s => s.BranchId == product.BranchId && s.AllowedAppoint
        && (product.StaffIds.Count == 0 || product.StaffIds.Contains(s.Id))).Select(V.Staff).ToList();
});

Post("api/v1/company/GetServiceCrewByBranchId", r =>
{
    var branchId = r.Body.Int("BranchId");
    return S.Staff.Where(s => s.BranchId == branchId).Select(V.Staff).ToList();
});

Post("api/v1/company/GetServiceCrewAvailableDateTime", r =>
{
    var staff = S.Staff.FirstOrDefault(s => s.Id == r.Body.Int("StaffId"));
    var selected = r.Body.Date("SelectedDate");
    if (staff == null || selected == null) return new List<object>();
    var branch = BranchById(staff.BranchId);
    return S.Slots(branch, selected.Value, r.Body.Int("ServiceDuration"), (start, end) => S.StaffBusy(staff.Id, start, end))
        .Select(x => new { StaffId = staff.Id.ToString(), Timeslot = x.Start, IsLocked = x.Locked }).ToList();
});

Post("api/v1/company/GetBranchAvailableTimeslot", r =>
{
    var branch = BranchById(r.Body.Int("CompanyBranchId"));
    var selected = r.Body.Date("SelectedDate");
    if (branch == null || selected == null) return new List<object>();
    return S.Slots(branch, selected.Value, r.Body.Int("Duration"), (start, end) => S.BranchFull(branch, start, end))
        .Select(x => new { StaffId = (string)null, Timeslot = x.Start, IsLocked = x.Locked }).ToList();
});

bool IsCurrent(Appointment a) => (State.Holds(a) || a.AppointmentStatus == 5) && a.EndTime >= DateTime.UtcNow;

Post("api/v1/company/GetAppointmentByAppUser", r =>
{
    var sub = r.Sub("Sub");
    return S.Appointments.Where(a => sub != null && a.Sub == sub && IsCurrent(a)).OrderBy(a => a.StartTime).Select(V.Appointment).ToList();
});

Post("api/v1/company/GetAppointmentHistoryByAppUser", r =>
{
    var sub = r.Sub("Sub");
    return S.Appointments.Where(a => sub != null && a.Sub == sub && !IsCurrent(a)).OrderByDescending(a => a.StartTime).Select(V.Appointment).ToList();
});

Get("api/v1/company/GetAppointmentDetailById", r =>
{
    var appointment = S.Appointments.FirstOrDefault(a => a.Id == r.QueryInt("id"));
    if (appointment == null) return Fail("Appointment not found", 404);
    var user = S.UserBySub(r.TokenSub);
    if (user != null && appointment.Sub != user.Sub && S.StaffOfUser(user)?.BranchId != appointment.BranchId) return Fail("Appointment not found", 404);
    return V.Appointment(appointment);
});

Post("api/v1/company/GetAppointmenByStaffSub", r =>
{
    var staff = S.StaffOfUser(Caller(r));
    if (staff == null) return new List<object>();
    return S.Appointments.Where(a => a.BranchId == staff.BranchId && (a.StaffId == null || a.StaffId == staff.Id)
            && a.Lines.Count > 0 && a.EndTime >= DateTime.UtcNow)
        .OrderBy(a => a.StartTime).Select(V.Appointment).ToList();
});

Post("api/v1/company/ApproveOrRejectAppointment", r =>
{
    var staff = S.StaffOfUser(Caller(r, "AppSub"));
    var appointment = S.Appointments.FirstOrDefault(a => a.Id == r.Body.Int("AppointmentId"));
    var status = r.Body.Int("Status");
    if (staff == null) return Fail("Only staff may approve or reject", 403);
    if (appointment == null || appointment.BranchId != staff.BranchId) return Fail("Appointment not found", 404);
    if (status != 2 && status != 3) return Fail("Unknown status");
    if (!State.Holds(appointment) || (status == 2 && appointment.AppointmentStatus != 1)) return Fail("Appointment can no longer be changed");
    var assigned = r.Body.IntOrNull("AssignedStaffId");
    if (status == 2 && assigned != null && S.Staff.Any(s => s.Id == assigned && s.BranchId == staff.BranchId)) appointment.StaffId = assigned;
    appointment.AppointmentStatus = status;
    S.Notify(appointment.Sub, status == 2 ? "Booking approved" : "Booking rejected",
        $"Your booking #{appointment.Id} was {(status == 2 ? "approved" : "rejected")}.", 2, appointment.Id);
    return true;
});

Post("api/v1/company/CancelRetailAppointment", r =>
{
    var sub = r.Sub("UserAppSub");
    var appointment = S.Appointments.FirstOrDefault(a => a.Id == r.Body.Int("Id") && a.Sub == sub);
    if (appointment == null || !State.Holds(appointment) || appointment.IsPaid || appointment.EndTime < DateTime.UtcNow) return false;
    appointment.AppointmentStatus = 4;
    S.Notify(appointment.Sub, "Booking cancelled", $"Your booking #{appointment.Id} was cancelled.", 2, appointment.Id);
    return true;
});

Post("api/v1/company/UpdateAppointmentProductByUser", r =>
{
    var sub = r.Sub("AppSub");
    var appointment = S.Appointments.FirstOrDefault(a => a.Id == r.Body.Int("AppointmentId") && a.Sub == sub);
    if (appointment == null || appointment.AppointmentStatus != 1) return false;
    var line = appointment.Lines.FirstOrDefault(l => l.ProductId == r.Body.Int("ProductId"));
    var product = S.Products.FirstOrDefault(p => p.Id == line?.ProductId);
    var quantity = r.Body.Int("SelectedQuantity");
    if (line == null || product == null || quantity < 0) return false;
    appointment.GrandTotal = Math.Max(0, appointment.GrandTotal + (quantity - line.Quantity) * product.SellingPrice);
    if (quantity == 0) appointment.Lines.Remove(line);
    else line.Quantity = quantity;
    if (appointment.Lines.Count == 0) appointment.AppointmentStatus = 4;
    return true;
});

Post("api/v1/company/GetVoucherCodeInfo", r =>
{
    var sub = r.Sub("AppSub");
    var voucher = UsableVoucher(r.Body.Str("Code"), sub, r.Body.Int("CompanyBranchId"));
    return voucher == null ? Fail("Invalid code") : V.Voucher(voucher, sub);
});

Voucher UsableVoucher(string code, string sub, int branchId)
{
    if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(sub)) return null;
    return S.Vouchers.FirstOrDefault(v => string.Equals(v.Code, code.Trim(), StringComparison.OrdinalIgnoreCase)
        && (v.OwnerSub == null || v.OwnerSub == sub) && !v.UsedBy.Contains(sub)
        && (v.CompanyBranchId == 0 || branchId == 0 || v.CompanyBranchId == branchId)
        && (v.ExpiredAt == null || v.ExpiredAt > DateTime.UtcNow));
}

List<object> UserVouchers(Req r, bool branchOnly)
{
    var sub = r.Sub("Sub");
    var branchId = r.Body.Int("BranchId");
    return S.Vouchers.Where(v => sub != null && v.OwnerSub == sub && !v.UsedBy.Contains(sub)
            && (v.ExpiredAt == null || v.ExpiredAt > DateTime.UtcNow)
            && (!branchOnly || v.CompanyBranchId == 0 || branchId == 0 || v.CompanyBranchId == branchId))
        .Select(v => V.Voucher(v, sub)).ToList();
}

Post("api/v1/company/GetUserAppointmentVoucher", r => UserVouchers(r, true));
Post("api/v1/company/GetUserCompanyAppointmentVoucher", r => UserVouchers(r, false));

Post("api/v1/company/GetCompanyInfo", r =>
{
    var c = CompanyById(CompanyOf(r, "CompanyId"));
    return c == null ? Fail("Company not found", 404) : new { c.Name, c.Phone, c.Address, c.BusinessRegistrationNumber, c.Email, c.WhatsApp };
});

Post("api/v1/company/GetEnterpriseHost", r =>
{
    var keyword = r.Body.Str("Keyword") ?? "";
    var companyId = CompanyOf(r, "CompanyId");
    var branchId = r.Body.Int("BranchId");
    return S.Staff.Where(s => BranchById(s.BranchId)?.CompanyId == companyId && (branchId == 0 || s.BranchId == branchId)
            && s.Name.Contains(keyword.Trim(), StringComparison.OrdinalIgnoreCase))
        .Select(s => new { s.Id, s.Name, EncryptedPhone = s.Phone }).ToList();
});

// Orders and bookings: lines must be products of the branch; the totals are the app's own.
object MakeAppointment(Req r, bool withStaff, bool answerId)
{
    var user = Caller(r, "AppUserSub");
    var branch = BranchById(r.Body.Int("CompanyBranchId"));
    if (user == null) return answerId ? Fail("Please sign in", 401) : false;
    if (branch == null) return Fail("Branch not found", 404);
    var lines = new List<OrderLine>();
    foreach (var item in r.Body.Arr("ProductQuantity"))
    {
        var product = S.Products.FirstOrDefault(p => p.Id == item.Int("ProductId") && p.BranchId == branch.Id);
        if (product == null || item.Int("Quantity") <= 0) return Fail("Invalid product");
        lines.Add(new OrderLine { ProductId = product.Id, Quantity = item.Int("Quantity") });
    }
    if (lines.Count == 0) return Fail("No product");
    var start = r.Body.Date("StartTime") ?? DateTime.UtcNow;
    if (start.Year < 2000) start = DateTime.UtcNow;
    var duration = S.Duration(lines);
    var end = duration > 0 ? start.AddMinutes(duration) : start.AddHours(24);
    int? staffId = null;
    if (withStaff)
    {
        var staff = S.Staff.FirstOrDefault(s => s.Id == r.Body.Int("StaffId") && s.BranchId == branch.Id);
        if (staff == null) return Fail("Staff not found", 404);
        if (start < DateTime.UtcNow || S.StaffBusy(staff.Id, start, end)) return Fail("Time slot is not available");
        staffId = staff.Id;
    }
    else if (duration > 0 && (start < DateTime.UtcNow.AddMinutes(-5) || S.BranchFull(branch, start, end)))
    {
        return Fail("Time slot is not available");
    }
    var addressId = r.Body.Int("deliveryAddressId");
    var method = r.Body.Int("FulfillmentMethod");
    if ((method == 1 || method == 2) && !S.Addresses.Any(a => a.Id == addressId && a.Sub == user.Sub)) return Fail("Delivery address not found");
    string voucherCode = null;
    var voucherJson = r.Body.Obj("Voucher");
    if (voucherJson != null)
    {
        var voucher = UsableVoucher(voucherJson.Str("Code"), user.Sub, branch.Id);
        if (voucher == null) return Fail("Voucher can no longer be used");
        var subtotal = lines.Sum(l => l.Quantity * S.Products.First(p => p.Id == l.ProductId).SellingPrice);
        if (subtotal - r.Body.Dec("MemberDiscount") < voucher.MinSpendValue) return Fail("Sorry, minimum spend amount is not reached.");
        voucherCode = voucher.Code;
    }
    var appointment = new Appointment
    {
        Id = S.NextId(S.Appointments, a => a.Id),
        Sub = user.Sub,
        BranchId = branch.Id,
        StaffId = staffId,
        StartTime = start,
        EndTime = end,
        Remarks = r.Body.Str("Remarks") ?? "",
        Lines = lines,
        FulfillmentMethod = method,
        AppointmentStatus = 1,
        DeliveryAddressId = method == 1 || method == 2 ? addressId : 0,
        Tax = r.Body.Dec("Tax"),
        DeliveryFee = r.Body.Dec("DeliveryFee"),
        DiscountValue = r.Body.Dec("DiscountedValue"),
        MemberDiscount = r.Body.Dec("MemberDiscount"),
        // The staff booking call sends no totals: its total is the price of its services plus SST
        // (6%) on those that are not tax free, as the app's checkout works it out.
        GrandTotal = withStaff ? Math.Round(lines.Sum(l => S.Products.First(p => p.Id == l.ProductId) is var p ? l.Quantity * p.SellingPrice * (p.IsTaxFree ? 1m : 1.06m) : 0), 2, MidpointRounding.AwayFromZero) : r.Body.Dec("GrandTotal"),
        VoucherCode = voucherCode,
        CreatedAt = DateTime.UtcNow
    };
    S.Appointments.Add(appointment);
    S.Vouchers.FirstOrDefault(v => v.Code == voucherCode)?.UsedBy.Add(user.Sub);
    S.Notify(user.Sub, "Booking received", $"Your booking #{appointment.Id} at {branch.Name} is pending.", 2, appointment.Id);
    foreach (var staffUser in S.Users.Where(u => S.StaffOfUser(u)?.BranchId == branch.Id))
    {
        S.Notify(staffUser.Sub, "New booking request", $"Booking #{appointment.Id} waits for approval.", 3, appointment.Id);
    }
    return answerId ? appointment.Id : true;
}

Post("api/v2/company/MakeRetailStaffAppointment", r => MakeAppointment(r, true, true));
Post("api/v2/company/MakeRetailAppointment", r => MakeAppointment(r, false, true));
Post("api/v1/company/MakeRetailAppointment", r =>
{
    var answer = MakeAppointment(r, false, false);
    return answer is IResult ? false : answer;
});

// ---------------------------------------------------------------- announcements
bool Showing(Notice n) => n.StartDateTime <= DateTime.UtcNow && n.EndDateTime >= DateTime.UtcNow;

Post("api/v1/announcement/GetAnnouncementByCompanyId", r =>
{
    var companyId = CompanyOf(r, "CompanyId");
    return S.Notices.Where(n => n.CompanyId == companyId && Showing(n)).OrderByDescending(n => n.CreatedTime).Select(n => V.Notice(n)).ToList();
});

Get("api/v1/announcement/GetAnnouncementDetailById", r =>
{
    var notice = S.Notices.FirstOrDefault(n => n.NoticeId == r.QueryInt("id"));
    return notice == null ? Fail("Announcement not found", 404) : V.Notice(notice);
});

Post("api/v1/announcement/GetAnnouncementByBranchId", r =>
{
    var branchId = r.Body.Int("BranchId");
    return S.Notices.Where(n => n.BranchId == branchId && Showing(n)).OrderByDescending(n => n.CreatedTime).Select(n => V.Notice(n)).ToList();
});

double Km(double lat1, double lng1, double lat2, double lng2)
{
    double Rad(double d) => d * Math.PI / 180;
    var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
    return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
}

Post("api/v1/promotion/GetNearbyAnnouncement", r =>
{
    var lat = r.Body.Dbl("Latitude");
    var lng = r.Body.Dbl("Longitude");
    return S.Notices.Where(n => n.IsPromotion && Showing(n) && BranchById(n.BranchId) != null)
        .Select(n => (Notice: n, Distance: Km(lat, lng, BranchById(n.BranchId).Latitude, BranchById(n.BranchId).Longitude)))
        .Where(x => x.Distance <= 50).OrderBy(x => x.Distance).Select(x => V.Notice(x.Notice, Math.Round(x.Distance, 3))).ToList();
});

Post("api/v1/promotion/PostOpenAppLocation", r =>
{
    S.Logs.Add(new LogEntry { Kind = "OpenApp", Sub = r.Sub("AppSub"), Latitude = r.Body.Dbl("Latitude"), Longitude = r.Body.Dbl("Longitude"), At = DateTime.UtcNow });
    return true;
});
Post("api/v1/performance/LogAnnouncementViewDuration", r =>
{
    S.Logs.Add(new LogEntry { Kind = "Announcement", Sub = r.Sub("AppSub"), Id = r.Body.Int("AnnouncementId"), Duration = (long)r.Body.Dec("Duration"), At = DateTime.UtcNow });
    return true;
});
Post("api/v1/performance/LogProductViewDuration", r =>
{
    S.Logs.Add(new LogEntry { Kind = "Product", Sub = r.Sub("AppSub"), Id = r.Body.Int("ProductId"), Duration = (long)r.Body.Dec("Duration"), At = DateTime.UtcNow });
    return true;
});

// ---------------------------------------------------------------- delivery
Post("api/v1/delivery/GetBranchDeliveryFee", r =>
{
    var branch = BranchById(r.Body.Int("CompanyBranchId"));
    return branch == null ? Fail("Branch not found", 404) : new { Fee = branch.DeliveryFee, Note = branch.DeliveryNote };
});
Post("api/v1/delivery/GetBranchStateDeliveryFee", r => BranchById(r.Body.Int("BranchId"))?.StateDeliveryFees ?? new List<StateFee>());

// ---------------------------------------------------------------- payment
Post("api/v1/payment/GetCompanyPaymentMethod", r => CompanyById(CompanyOf(r, "CompanyId"))?.PaymentMethods ?? new List<PaymentMethod>());

Post("api/v1/payment/UpdateAppointmentPaymentStatus", r =>
{
    var sub = r.Sub("AppSub");
    var appointment = S.Appointments.FirstOrDefault(a => a.Id.ToString() == r.Body.Str("AppointmentId") && a.Sub == sub);
    if (appointment == null) return Fail("Appointment not found", 404);
    // Only a paid result from the app marks it paid; anything else leaves it as it was.
    if (r.Body.Bool("IsPaid"))
    {
        appointment.IsPaid = true;
        appointment.PaymentTransactionId = r.Body.Str("PaymentTransactionId");
    }
    return appointment.IsPaid;
});

Get("api/v1/payment/GetPaytabsPaymentStatus", r => S.Appointments.FirstOrDefault(a => a.Id == r.QueryInt("appointmentId"))?.IsPaid ?? false);

// The hosted payment page's request, for a payment method whose PayRequestUrl is this server:
// the page it names never takes a payment, so the order stays unpaid.
Post("payment/request", r => new { redirect_url = $"{r.Context.Request.Scheme}://{r.Context.Request.Host}/payment/page?cart_id={r.Body.Str("cart_id")}" });
Get("payment/page", r => Results.Text("Payment not completed.", "text/plain"));

// ---------------------------------------------------------------- loyalty
Post("api/v1/loyalty/GetAccountInfo", r =>
{
    var sub = r.Sub("Sub");
    var earned = S.TotalEarned(sub);
    var tier = S.Tiers.Where(t => t.Threshold <= earned).OrderByDescending(t => t.Threshold).FirstOrDefault();
    return new { AvailablePoint = S.AvailablePoints(sub), CurrentTier = tier?.Name, TotalEarned = earned };
});

Get("api/v1/loyalty/GetLoyatlyProductByCompany", r =>
{
    var companyId = r.QueryInt("companyId");
    var now = DateTime.UtcNow;
    return S.LoyaltyProducts.Where(p => p.CompanyId == companyId && p.StartDate <= now && p.EndDate >= now).Select(V.LoyaltyProduct).ToList();
});

Get("api/v1/loyalty/GetTierInfo", r => S.Tiers.OrderBy(t => t.Threshold).ToList());

Post("api/v1/loyalty/GetTransactionHistoryBySub", r =>
{
    var sub = r.Sub("Sub");
    return S.LoyaltyTransactions.Where(t => sub != null && t.Sub == sub).OrderByDescending(t => t.CreatedAt)
        .Select(t => new { t.Desc, t.Point, t.CreatedAt }).ToList();
});

Post("api/v1/loyalty/GetWalletVoucher", r =>
{
    var sub = r.Sub("Sub");
    return S.WalletVouchers.Where(w => sub != null && w.Sub == sub && w.ExpiryDate > DateTime.UtcNow).Select(w => new
    {
        Product = V.LoyaltyProduct(S.LoyaltyProducts.First(p => p.Id == w.LoyaltyProductId)),
        w.ExpiryDate,
        w.QRCode
    }).ToList();
});

Post("api/v1/loyalty/RedeemProduct", r =>
{
    var user = Caller(r, "AppSub");
    var product = S.LoyaltyProducts.FirstOrDefault(p => p.Id == r.Body.Int("LoyaltyProductId"));
    var now = DateTime.UtcNow;
    if (user == null) return Fail("Please sign in", 401);
    if (product == null || product.StartDate > now || product.EndDate < now) return Fail("Reward is not available", 404);
    var price = Math.Min(product.RedeemPoint, product.PromotionRedeemPoint ?? product.RedeemPoint);
    if (S.AvailablePoints(user.Sub) < price) return Fail("Insufficient points");
    S.LoyaltyTransactions.Add(new LoyaltyTransaction { Sub = user.Sub, Desc = "Redeemed " + product.Name, Point = -price, CreatedAt = now });
    S.WalletVouchers.Add(new WalletVoucher { Sub = user.Sub, LoyaltyProductId = product.Id, ExpiryDate = now.AddDays(product.ValidDays), QRCode = NewCode() });
    S.Notify(user.Sub, "Reward redeemed", $"{product.Name} is in your wallet.", 6);
    return true;
});

// ---------------------------------------------------------------- lucky draw
LuckyDraw DrawOf(Req r) => S.LuckyDraws.FirstOrDefault(d => d.CompanyId == CompanyOf(r, "CompanyId"));

Post("api/v1/luckydraw/GetLuckyDrawEntryCount", r => Caller(r)?.LuckyDrawEntries ?? 0);

Post("api/v1/luckydraw/GetLuckyDrawDegreePrize", r =>
    (DrawOf(r)?.Prizes ?? new List<Prize>()).OrderBy(p => p.StartAngle).Select(p => new { p.Id, p.StartAngle, p.Name, p.ImageUrl }).ToList());

Post("api/v1/luckydraw/GetAppUserLuckyDrawVoucher", r =>
{
    var sub = r.Sub("Sub");
    var prizes = S.LuckyDraws.SelectMany(d => d.Prizes).ToList();
    return S.LuckyDrawWins.Where(w => sub != null && w.Sub == sub).Select(w =>
    {
        var prize = prizes.FirstOrDefault(p => p.Id == w.PrizeId);
        return new { LuckyDrawProduct = prize == null ? null : new { prize.Id, prize.Name, prize.ImageUrl, prize.StartAngle }, w.QRCode, w.IsRedeemed };
    }).ToList();
});

// The wheel turns three times and stops in the middle of the won prize's sector; the app
// finds the prize from the angle, with the sectors ordered by StartAngle.
Post("api/v1/luckydraw/GetWheelSpinResult", r =>
{
    var user = Caller(r);
    var prizes = DrawOf(r)?.Prizes.OrderBy(p => p.StartAngle).ToList() ?? new List<Prize>();
    if (user == null || user.LuckyDrawEntries <= 0 || prizes.Count == 0) return 0;
    var index = random.Next(prizes.Count);
    var sector = 360.0 / prizes.Count;
    user.LuckyDrawEntries--;
    S.LuckyDrawWins.Add(new LuckyDrawWin { Sub = user.Sub, PrizeId = prizes[index].Id, QRCode = NewCode() });
    return 3 * 360 + (int)Math.Round(sector * index + sector / 2);
});

// ---------------------------------------------------------------- membership
MembershipPlan PlanOf(int companyId) => S.MembershipPlans.FirstOrDefault(m => m.CompanyId == companyId);

Post("api/v1/membership/GetAppMembership", r =>
{
    var plan = PlanOf(CompanyOf(r, "CompanyId"));
    if (plan == null) return Results.Text("null", "application/json");
    return new
    {
        plan.Id,
        plan.Name,
        plan.FreebieQuantity,
        plan.DurationInMonth,
        plan.SellingPrice,
        plan.OriginalPrice,
        plan.HighlightMessage,
        plan.Benefits
    };
});

Post("api/v1/membership/GetMembershipAccount", r =>
{
    var account = S.ActiveMembership(r.Sub("Sub"));
    if (account == null) return Results.Text("null", "application/json");
    var plan = S.MembershipPlans.First(m => m.Id == account.MembershipId);
    return new
    {
        account.StartDate,
        account.EndDate,
        account.VoucherBalance,
        account.FreebieClaimed,
        plan.DiscountValue,
        plan.IsDiscountPercentage,
        MembershipName = plan.Name
    };
});

Post("api/v1/membership/GetFreebieProduct", r => PlanOf(CompanyOf(r, "CompanyId"))?.Freebies ?? new List<Freebie>());

Post("api/v1/membership/AddNewSignUpTransaction", r =>
{
    var user = Caller(r, "AppSub");
    var plan = S.MembershipPlans.FirstOrDefault(m => m.Id == r.Body.Int("MembershipId"));
    if (user == null) return Fail("Please sign in", 401);
    if (plan == null) return Fail("Membership not found", 404);
    if (S.ActiveMembership(user.Sub) != null) return Fail("You are already a member");
    var transaction = new MembershipTransaction
    {
        Id = S.NextId(S.MembershipTransactions, t => t.Id),
        Sub = user.Sub,
        MembershipId = plan.Id,
        GrandTotal = plan.SellingPrice
    };
    S.MembershipTransactions.Add(transaction);
    return transaction.Id;
});

Post("api/v1/membership/UpdatePaymentSuccessCreateAcc", r =>
{
    var sub = r.Sub("AppSub");
    var transaction = S.MembershipTransactions.FirstOrDefault(t => t.Id.ToString() == r.Body.Str("MembershipTransactionId") && t.Sub == sub);
    if (transaction == null) return Fail("Transaction not found", 404);
    // Only a paid result from the app creates the membership.
    if (!r.Body.Bool("IsPaid")) return 0;
    if (!transaction.IsPaid)
    {
        transaction.IsPaid = true;
        transaction.PaymentTransactionId = r.Body.Str("PaymentTransactionId");
        var plan = S.MembershipPlans.First(m => m.Id == transaction.MembershipId);
        S.MembershipAccounts.Add(new MembershipAccount
        {
            Id = S.NextId(S.MembershipAccounts, a => a.Id),
            Sub = sub,
            MembershipId = plan.Id,
            StartDate = DateTime.UtcNow,
            EndDate = DateTime.UtcNow.AddMonths(plan.DurationInMonth),
            VoucherBalance = plan.VoucherBalance
        });
    }
    return S.MembershipAccounts.Last(a => a.Sub == sub).Id;
});

Post("api/v1/membership/ClaimFreebie", r =>
{
    var user = Caller(r, "AppSub");
    if (user == null) return Fail("Please sign in", 401);
    var account = S.ActiveMembership(user.Sub);
    if (account == null) return Fail("You are not a member");
    if (account.FreebieClaimed) return Fail("Freebies already claimed");
    var plan = S.MembershipPlans.First(m => m.Id == account.MembershipId);
    var ids = r.Body.Ints("FreebieIds");
    if (ids.Count != plan.FreebieQuantity || ids.Any(id => plan.Freebies.All(f => f.Id != id))) return Fail($"Please select {plan.FreebieQuantity} item(s)");
    var address = S.Addresses.FirstOrDefault(a => a.Id == r.Body.Int("UserAddressId") && a.Sub == user.Sub);
    if (address == null) return Fail("Please select a delivery address");
    account.FreebieClaimed = true;
    var branch = S.Branches.First(b => b.CompanyId == plan.CompanyId);
    var appointment = new Appointment
    {
        Id = S.NextId(S.Appointments, a => a.Id),
        Sub = user.Sub,
        BranchId = branch.Id,
        StartTime = DateTime.UtcNow,
        EndTime = DateTime.UtcNow.AddDays(7),
        Remarks = "",
        FreebieIds = ids,
        FulfillmentMethod = 1,
        AppointmentStatus = 5,
        DeliveryAddressId = address.Id,
        IsPaid = true,
        CreatedAt = DateTime.UtcNow
    };
    S.Appointments.Add(appointment);
    return true;
});

// ---------------------------------------------------------------- events
Get("api/v1/event/GetEvents", r =>
{
    var companyId = r.QueryInt("CompanyProfileId");
    return S.Events.Where(e => e.CompanyId == companyId).Select(e => V.Event(e, r.TokenSub)).ToList();
});
Get("api/v1/event/GetMyEvents", r =>
{
    var sub = r.Query("UserSub") ?? r.TokenSub;
    return S.Events.Where(e => sub != null && e.Registered.Contains(sub)).Select(e => V.Event(e, sub)).ToList();
});
Get("api/v1/event/GetEventDetails", r =>
{
    var e = S.Events.FirstOrDefault(x => x.EventId == r.QueryInt("EventId"));
    return e == null ? Fail("Event not found", 404) : V.Event(e, r.TokenSub);
});
Post("api/v1/event/RegisterEvent", r =>
{
    var user = Caller(r, "UserSub");
    var e = S.Events.FirstOrDefault(x => x.EventId == r.Body.Int("EventId"));
    if (user == null || e == null || e.Registered.Contains(user.Sub) || e.Registered.Count >= e.MaxCapacity) return false;
    e.Registered.Add(user.Sub);
    S.Notify(user.Sub, "Event registered", $"You are registered for {e.Title}.", 1, eventId: e.EventId);
    return true;
});
Post("api/v1/event/CancelEvent", r =>
{
    var user = Caller(r, "UserSub");
    var e = S.Events.FirstOrDefault(x => x.EventId == r.Body.Int("EventId"));
    if (user == null || e == null || !e.Registered.Remove(user.Sub)) return false;
    return true;
});

// ---------------------------------------------------------------- visits (building screens)
Post("api/v1/door/GetAppointmentAndEventList", r =>
{
    var sub = r.Sub("Sub");
    return new
    {
        // The app adds the user's registered events (GetMyEvents) to this list itself.
        EventAppointments = new List<object>(),
        VisitAppointments = S.Visits.Where(v => sub != null && v.Sub == sub && v.Status != 4).OrderBy(v => v.DateTimeFrom).Select(V.Visit).ToList()
    };
});

Get("api/v1/visit/GetVisitReasons", r => CompanyById(CompanyOf(r, "companyId"))?.VisitReasons ?? new List<string>());
Get("api/v1/visit/GetHostAreas", r => S.Areas);
Post("api/v1/visit/GetHostAreas", r => S.Areas);

object SaveVisit(Req r, Visit visit, J body)
{
    var from = body.Date("DateTimeFrom");
    var to = body.Date("DateTimeTo");
    if (from == null || to == null || to <= from) return false;
    visit.VisitReason = body.Str("VisitReason") ?? visit.VisitReason;
    visit.Remarks = body.Str("Remarks") ?? visit.Remarks;
    visit.Hostname = body.Str("Hostname") ?? visit.Hostname;
    visit.CompanyName = body.Str("CompanyName") ?? visit.CompanyName;
    visit.DateTimeFrom = from.Value;
    visit.DateTimeTo = to.Value;
    return true;
}

Post("api/v1/visit/RequestNewVisit", r =>
{
    var user = Caller(r, "UserSub");
    var body = r.Body.Obj("Visit");
    if (user == null || body == null) return false;
    var staffId = r.Body.IntOrNull("StaffId");
    var visit = new Visit
    {
        Id = S.NextId(S.Visits, v => v.Id),
        Sub = user.Sub,
        CompanyId = CompanyOf(r, "CompanyId"),
        StaffId = staffId,
        CreatedAt = DateTime.UtcNow
    };
    if (SaveVisit(r, visit, body) is false) return false;
    S.Visits.Add(visit);
    var host = S.Users.FirstOrDefault(u => staffId != null && u.StaffId == staffId.ToString());
    S.Notify(host?.Sub, "Visit request", $"{user.FirstName} asks to visit you.", 3, visitId: visit.Id);
    return true;
});

Post("api/v1/visit/UpdateVisit", r =>
{
    var sub = r.Sub("UserSub");
    var body = r.Body.Obj("Visit");
    var visit = S.Visits.FirstOrDefault(v => v.Id == body?.Int("Id") && v.Sub == sub);
    if (visit == null || visit.Status > 1) return false;
    return SaveVisit(r, visit, body);
});

Post("api/v1/visit/CancelVisit", r =>
{
    var sub = r.Sub("UserSub");
    var visit = S.Visits.FirstOrDefault(v => v.Id == r.Body.Int("VisitId") && v.Sub == sub);
    if (visit == null || visit.Status > 1) return false;
    visit.Status = 3;
    return true;
});

Post("api/v1/visit/HostDeclineRequest", r =>
{
    var host = Caller(r, "HostSub");
    var visit = S.Visits.FirstOrDefault(v => v.Id == r.Body.Int("VisitId"));
    if (host == null || visit == null || visit.StaffId?.ToString() != host.StaffId || visit.Status > 1) return false;
    visit.Status = 2;
    visit.DeclineReason = r.Body.Str("DeclineReason");
    S.Notify(visit.Sub, "Visit declined", visit.DeclineReason, 2, visitId: visit.Id);
    return true;
});

Get("api/v1/visit/GetVisitDetails", r =>
{
    var visit = S.Visits.FirstOrDefault(v => v.Id == r.QueryInt("visitId"));
    return visit == null ? Fail("Visit not found", 404) : V.Visit(visit);
});

Post("api/v1/visit/GetAppointmentDetailById", r =>
{
    var sub = r.Sub("UserSub");
    var visit = S.Visits.FirstOrDefault(v => v.Id.ToString() == r.Body.Str("AppointmentId") && v.Sub == sub);
    return visit == null ? Fail("Visit not found", 404) : V.Visit(visit);
});

List<object> HostVisits(Req r, int status)
{
    var host = Caller(r);
    return S.Visits.Where(v => host?.StaffId != null && v.StaffId?.ToString() == host.StaffId && v.Status == status)
        .OrderBy(v => v.DateTimeFrom).Select(V.Visit).ToList();
}

Post("api/v1/visit/GetRequestVisitByStaff", r => HostVisits(r, 0));
Post("api/v1/visit/GetApprovedVisitByStaff", r => HostVisits(r, 1));

app.Run();
