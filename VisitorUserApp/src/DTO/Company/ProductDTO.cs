using System.Collections.Generic;
using VisitorUserApp.ViewModel.Shared;

namespace VisitorUserApp.DTO.Company
{
    /// <summary>
    /// Product or service of a branch. Prices are display strings such as "12.00"; ImageUrls are
    /// relative to the photo domain. ProductCategoty keeps the backend's spelling.
    /// </summary>
    public class ProductDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortDesc { get; set; }
        public string FullDesc { get; set; }
        public List<string> ImageUrls { get; set; }
        public string SellingPrice { get; set; }
        public string OriginalPrice { get; set; }
        public bool IsOriginalPriceShow { get; set; }
        public bool IsTaxFree { get; set; }
        public ProductType ProductType { get; set; }
        public int DurationInMinute { get; set; }
        public string UnitType { get; set; }
        public decimal Weight { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public decimal Length { get; set; }
        public int CompanyBranchId { get; set; }
        public int BookedQuantity { get; set; }
        public List<ProductContactDTO> Contacts { get; set; }
        public ProductCategoryDTO ProductCategoty { get; set; }
    }

    /// <summary>
    /// A way to reach the seller about a product; Url is what a tap opens.
    /// </summary>
    public class ProductContactDTO
    {
        public ContactType ContactType { get; set; }
        public string Display { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// Category a product is grouped under, ordered by DisplayOrder.
    /// </summary>
    public class ProductCategoryDTO
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
    }
}
