/*
 * Loads the branch list page from XAML and exposes its collection view and industry flex layout as
 * public fields.
 */
using FreshMvvm;
using VisitorUserApp.PageModel.Menu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class BranchListPage : ContentPage
	{
		 public CollectionView _branchCollection;

		public  FlexLayout _industryFlex;

		public BranchListPage()
		{
			InitializeComponent();
			// Assigned after InitializeComponent, which first creates these named XAML elements.
			_branchCollection = BranchCollectionView;
			_industryFlex = industryFlex;
		}
	}
}
