/*
 * Bundles what adding a visitor takes: face and document photo streams, the AddVisitorDataDTO
 * record, the related VisitAppointmentDTO, and the sub, visit, company and staff ids.
 */
using System.IO;

namespace VisitorUserApp.DTO.Booking
{
    public class AddVisitorDTO
    {
        public Stream FacePhoto { get; set; }
        public Stream DocumentPhoto { get; set; }
        public AddVisitorDataDTO Visitor { get; set; }
        public VisitAppointmentDTO Visit { get; set; }
        public string UserSub { get; set; }
        public int VisitId { get; set; }
        public string CompanyId { get; set; }

        public string StaffId { get; set; }
    }
}
