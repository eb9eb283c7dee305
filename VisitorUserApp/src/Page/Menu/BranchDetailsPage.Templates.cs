/*
 * Builds the views for the cells of a grouped list: a header label bound to each item's Category,
 * a fixed-height separator strip, and product or service rows handed to the page. Each template
 * object keeps the owning page in root, so its colour lookups see the page's resources first. Each
 * LoadDataTemplate call returns a new view.
 */
using Xamarin.Forms;

namespace VisitorUserApp.Page.Menu
{
    public partial class BranchDetailsPage
    {
        /// <summary>
        /// Checks the page's own resources before the application-wide ones, so a page value
        /// overrides the shared one; null when neither dictionary holds the key.
        /// </summary>
        private static object FindTemplateResource(VisualElement root, string key)
        {
            if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
                return value;
            // Also reached when root is null, so Application.Current must already be set.
            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        private sealed class CategoryCellTemplate
        {
            internal object[] parentValues;
            internal BranchDetailsPage root;

            internal object LoadDataTemplate()
            {
                var contentView = new ContentView
                {
                    Padding = new Thickness(10.0, 10.0, 10.0, 0.0),
                    BackgroundColor = (Color)FindTemplateResource(root, "MyGridColor")
                };

                var label = new Label
                {
                    FontSize = 18,
                    FontFamily = "BoldSFProDisplay",
                    TextColor = (Color)FindTemplateResource(root, "MyButtonColor")
                };
                // Resolved against each cell's BindingContext, so the header shows that item's
                // Category value.
                label.SetBinding(Label.TextProperty, "Category");

                contentView.Content = label;
                return contentView;
            }
        }

        private sealed class SeparatorTemplate
        {
            internal object[] parentValues;
            internal BranchDetailsPage root;

            internal object LoadDataTemplate()
            {
                var contentView = new ContentView
                {
                    HeightRequest = 15.0,
                    BackgroundColor = (Color)FindTemplateResource(root, "MyBackgroundColor")
                };
                return contentView;
            }
        }

        private sealed partial class TemplateScope
        {
            internal object[] parentValues;
            internal BranchDetailsPage root;

            // Product and service rows: the row template of BranchDetailsPage.BranchRowTemplate.cs.
            internal object LoadDataTemplate()
            {
                // root must be assigned before this runs; the row content comes from the template
                // object the page returns.
                return root.LoadDataTemplate().CreateContent();
            }
        }
    }
}
