using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.DTO.Booking;

namespace VisitorUserApp.Abstractions
{
    /// <summary>
    /// Event listing, registration and cancellation for the current user.
    /// </summary>
    public interface IEventService
    {

        /// <summary>
        /// Get events -- no URL param -means event by user , 1- means retrieve company event
        /// </summary>
        Task<List<EventDTO>> GetEvents(int CompanyProfileId);

        /// <summary>
        /// Get my events
        /// </summary>
        Task<List<EventDTO>> GetMyEvents();

        /// <summary>
        /// Get Event Details
        /// </summary>
        Task<EventDTO> GetEventDetails(int EventId);

        /// <summary>
        /// Register for event
        /// </summary>
        Task<bool> RegisterEvent(RegisterEventDTO dto);

        /// <summary>
        /// Cancel registered event
        /// </summary>
        Task<bool> CancelEvent(RegisterEventDTO dto);
    }
}
