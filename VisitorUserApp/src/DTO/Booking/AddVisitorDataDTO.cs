/*
 * Flat visitor record in which every field is a string, including start and end times, phone and
 * picture, so any formatting is fixed by whoever fills it.
 */
namespace VisitorUserApp.DTO.Booking
{
    public class AddVisitorDataDTO
    {
        public string id { get; set; }
        public string name { get; set; }
        public string sysOrgCode { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string nameOfCall { get; set; }
        public string openId { get; set; }
        /// <summary>
        /// areaIdList is a single string rather than a list, so any several area ids have to share
        /// this one value.
        /// </summary>
        public string areaIdList { get; set; }
        public string remark { get; set; }
        public string block { get; set; }
        public string floor { get; set; }
        public string unit { get; set; }
        public string phoneNumber { get; set; }
        public string numberType { get; set; }
        public string identityNumber { get; set; }
        public string picture { get; set; }
    }
}
