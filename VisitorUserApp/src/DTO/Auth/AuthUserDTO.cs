/*
 * Carries an authenticated session: a sub, a token with its expiry time, and user, staff, company
 * and reference-code ids, all as strings.
 */
using System;

namespace VisitorUserApp.DTO.Auth
{
    public class AuthUserDTO
    {
        public string Sub { get; set; }
        public string Token { get; set; }
        public string UserId { get; set; }
        public DateTime TokenExpirationDateTime { get; set; }
        public string StaffId { get; set; }
        public string CompanyId { get; set; }
        public string RefCode { get; set; }
    }
}
