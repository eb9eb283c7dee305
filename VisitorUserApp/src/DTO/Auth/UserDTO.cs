/*
 * Describes an app user through account, contact and identity strings, an admin flag, a company id
 * and a nullable Birthday.
 */
using System;
using System.IO;

namespace VisitorUserApp.DTO.Auth
{
    public class UserDTO
    {
        public string Username { get; set; }
        /// <summary>
        /// UserId is a Guid here, whereas AuthUserDTO keeps its UserId as a string.
        /// </summary>
        public Guid UserId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string IcPassport { get; set; }
        public string Phone { get; set; }
        public string Location { get; set; }
        public bool IsAdmin { get; set; }
        public string OneSignalPlayerId { get; set; }
        public int CompanyId { get; set; }
        public string ProfileImageUrl { get; set; }
        /// <summary>
        /// The face and document-card photos are carried as Streams rather than URLs, unlike
        /// ProfileImageUrl.
        /// </summary>
        public Stream FacePhoto { get; set; }
        public Stream DocumentCardPhoto { get; set; }
        public string IntroducerCode { get; set; }
        public DateTime? Birthday { get; set; }
    }
}
