/*
 * Reports whether an email is new and lists app infos. The list starts empty, so callers can add
 * to it without a null check.
 */
using System.Collections.Generic;

namespace VisitorUserApp.DTO.Auth
{
    public class UsernameEmailValidDTO
    {
        public List<AppInfoDTO> AppInfoList { get; set; } = new List<AppInfoDTO>();
        public bool IsNewEmail { get; set; }
        public string Email { get; set; }
    }
}
