/*
 * Contract for visits: a visitor requests, cancels, updates and views visits. Calls in the Staff
 * API region list requested and approved visits, add visitors, fetch host areas and visit reasons,
 * and decline requests.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.DTO.Booking;

namespace VisitorUserApp.Abstractions
{
    public interface IVisitService
    {
        Task<bool> RequestNewVisit(AddVisitorDTO dto);

        /// <summary>
        /// Cancel Visit Request
        /// </summary>
        Task<bool> CancelBooking(VisitCancelDTO dto);

        Task<bool> UpdateVisit(EditVisitDTO dto);

        Task<VisitAppointmentDTO> GetVisitDetails(int visitId);
        /// <summary>
        /// Looks up a visit by a string id, while GetVisitDetails takes an int.
        /// </summary>
        Task<VisitAppointmentDTO> GetAppointmentDetailById(string id);
        #region Staff API

        Task<List<VisitAppointmentDTO>> GetRequestVisitByStaff();

        Task<List<VisitAppointmentDTO>> GetApprovedVisitByStaff();

        Task<bool> AddVisitor(AddVisitorDTO dto);

        Task<List<AreaDTO>> GetHostAreas();

        Task<List<string>> GetVisitReasons();

        Task<bool> HostDeclineRequest(DeclineVisitDTO dto);

        #endregion Staff API
    }
}
