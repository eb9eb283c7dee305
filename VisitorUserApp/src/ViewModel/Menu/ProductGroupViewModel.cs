using System.Collections.Generic;

namespace VisitorUserApp.ViewModel.Menu
{
    /// <summary>
    /// A list that carries its category name, so each category becomes a group header above its
    /// products.
    /// </summary>
    public class ProductGroupViewModel : List<ProductViewModel>
    {
        public string Category { get; set; }

        public ProductGroupViewModel(string category, List<ProductViewModel> products) : base(products)
        {
            Category = category;
        }
    }
}
