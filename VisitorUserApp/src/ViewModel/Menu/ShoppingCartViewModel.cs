namespace VisitorUserApp.ViewModel.Menu
{
    /// <summary>
    /// One line of the stored cart: a product, how many, and the branch it was added from.
    /// </summary>
    public class ShoppingCartViewModel
    {
        public ProductViewModel Product { get; set; }
        public int Quantity { get; set; }
        public string BranchId { get; set; }
    }
}
