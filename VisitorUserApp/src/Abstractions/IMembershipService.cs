using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.DTO.Membership;

namespace VisitorUserApp.Abstractions
{
    /// <summary>
    /// Membership plans, account, freebies and the sign-up and payment steps.
    /// </summary>
    public interface IMembershipService
    {
        Task<MembershipDTO> GetAppMembership();
        Task<List<MembershipFreebieDTO>> GetFreebieProduct();

        /// <summary>
        /// Get current user membership account (tier, member number...)
        /// </summary>
        Task<MembershipAccountDTO> GetMembershipAccount();

        Task<bool> ClaimFreebie(ClaimFreebieDTO dto);

        /// <summary>
        /// Add new membership sign up and with Payment ID and status
        /// </summary>
        Task<int> SignUpNewMember(SignupMembershipDTO dto);

        /// <summary>
        /// Add new membership sign up (No Payment Yet)
        /// </summary>
        Task<int> AddNewSignUpTransaction(SignupMembershipDTO dto);

        /// <summary>
        /// Update membership payment status
        /// </summary>
        Task<int> UpdatePaymentStatus(UpdateMembershipPaymentDTO dto);
    }
}
