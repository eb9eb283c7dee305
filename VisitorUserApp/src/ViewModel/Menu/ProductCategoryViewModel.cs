namespace VisitorUserApp.ViewModel.Menu
{
    /// <summary>
    /// Category of a product; DisplayOrder sorts the menu groups.
    /// </summary>
    public class ProductCategoryViewModel
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
    }
}
