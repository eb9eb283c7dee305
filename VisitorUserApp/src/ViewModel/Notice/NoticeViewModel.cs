using System;
using System.Collections.Generic;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.ViewModel.Shared;

namespace VisitorUserApp.ViewModel.Notice
{
    /// <summary>
    /// An announcement as the backend sends it and the notice pages show it. DateMessage,
    /// DistanceDisplay and ImageUrl are filled in by the app after loading; Product is set when
    /// the notice promotes one.
    /// </summary>
    public class NoticeViewModel
    {
        public int NoticeId { get; set; }
        public string Title { get; set; }
        public string FullMessage { get; set; }
        public string PreviewMessage { get; set; }
        public string DateMessage { get; set; }
        public string ImageUrl { get; set; }
        public string CompanyNameDisplay { get; set; }
        public string DistanceDisplay { get; set; }
        public string BranchName { get; set; }
        public DateTime CreatedTime { get; set; }
        public DateTime? StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public AnnoucementType Type { get; set; }
        public int? EventId { get; set; }
        public int BranchId { get; set; }
        public int CompanyProfileId { get; set; }
        public double BranchLatitude { get; set; }
        public double BranchLongitude { get; set; }
        public decimal Distance { get; set; }
        public bool IsLinkedMembership { get; set; }
        public List<Media> ImageMedia { get; set; }
        public List<ContactViewModel> Contacts { get; set; }
        public ProductDTO Product { get; set; }
    }
}
