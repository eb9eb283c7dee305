/*
 * Declares asynchronous analytics logging for how long products and announcements are viewed, and
 * where the app is opened.
 */
using System;
using System.Threading.Tasks;

namespace VisitorUserApp.Abstractions
{
    public interface IAnalyticService
    {
        Task LogProductViewDuration(long second, int productId);
        Task LogAnnouncementViewDuration(long second, int announcementId);
        /// <summary>
        /// Latitude comes before longitude.
        /// </summary>
        Task LogOpenAppLocation(Double lat, Double lng);
    }
}
