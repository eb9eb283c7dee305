using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VisitorUserApp.Page.Menu;
using VisitorUserApp.ViewModel.Menu;

namespace VisitorUserApp.PageModel.Menu
{
    public partial class BranchDetailsPageModel
    {
        // The search bar waits off screen (TranslationX 2000) until the search button slides it in;
        // the same button slides it out and clears the text, which brings back the full lists.
        private Task OpenSearchAsync()
        {
            var page = (BranchDetailsPage)CurrentPage;
            if (page._entrySearch.TranslationX == 0)
            {
                page._entrySearch.TranslationX = 2000;
                page._entryInput.Unfocus();
                SearchText = string.Empty;
            }
            else
            {
                page._entrySearch.TranslationX = 0;
                page._entryInput.Focus();
            }
            return Task.CompletedTask;
        }

        // Shows only the products and services whose name holds the search text, grouped by
        // category as the full lists are.
        private Task UpdateListBySearchText()
        {
            var text = SearchText ?? string.Empty;
            ProductGroups = GroupBySearchText(FullProductList, text);
            ServiceGroups = GroupBySearchText(FullServiceList, text);
            return Task.CompletedTask;
        }

        private static ObservableCollection<ProductGroupViewModel> GroupBySearchText(List<ProductViewModel> items, string text)
        {
            var groups = items.Where(x => (x.Name ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .GroupBy(x => x.Category?.Name ?? "Others")
                .Select(x => new ProductGroupViewModel(x.Key, x.ToList()));
            return new ObservableCollection<ProductGroupViewModel>(groups);
        }
    }
}
