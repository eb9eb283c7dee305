/*
 * Builds the visual row shown for each branch in a list. The row is a two-column grid with the
 * branch image and an optional ribbon on the left, and name, short description and price labels on
 * the right, followed by a thin divider. Each control binds by property name to the row's binding
 * context: ImageUrl, Name, ShortDescription, OriginalPrice, DisplayPrice, IsOriginalPriceShow and
 * IsPromotionPriceShow. The two flags decide which price labels appear. Colours come from
 * FindTemplateResource by key, with the page passed as the lookup start.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Menu
{
    public partial class BranchDetailsPage : ContentPage
    {
        public DataTemplate LoadDataTemplate()
        {
            // The factory lambda runs once per created row, so every control is built inside it
            // and no row shares a view with another.
            return new DataTemplate(() =>
            {
                // Star widths split the space in proportion 3.5 to 6.5. For a 360-unit row, the
                // 10-unit left padding leaves 350, giving columns of 122.5 and 227.5.
                Grid gMain = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(3.5, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(6.5, GridUnitType.Star)}
                    },
                    Padding = new Thickness(10, 20, 0, 15),
                    BackgroundColor = (Color) FindTemplateResource(this, "MyGridColor")
                };

                /*-------------------------GET IMAGE & DISCOUNT RIBBON---------------------------*/
                CachedImage imgBranch = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = (Color) FindTemplateResource(this, "MyGridColor"),
                    HeightRequest = 100,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    DownsampleToViewSize = true
                };
                // No row is set, so the image takes row 0 of the single implicit row.
                Grid.SetColumn(imgBranch, 0);
                // The source binds to ImageUrl. DownsampleToViewSize above lets the cached image
                // decode at roughly the 100-unit requested height rather than full size.
                imgBranch.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrl"));
                gMain.Children.Add(imgBranch);

                // The ribbon goes into the same cell after the image, so it is drawn on top of it,
                // pinned to the top-left by the Start options.
                Image imgRibbon = new Image
                {
                    Source = "ic_ribbon_red",
                    HeightRequest = 90,
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetColumn(imgRibbon, 0);
                // The ribbon shares the IsOriginalPriceShow flag with the struck-through original
                // price and the large display price, so all three appear together.
                imgRibbon.SetBinding(IsVisibleProperty, new Binding("IsOriginalPriceShow"));
                gMain.Children.Add(imgRibbon);
                /*-------------------------END IMAGE & DISCOUNT RIBBON---------------------------*/

                /*-------------------------GET DESC & BRANCH NAME---------------------------*/
                StackLayout stackDesc = new StackLayout {Padding = new Thickness(5, 0, 5, 0)};
                // The column is set now, but the stack joins the grid only after all its labels
                // and the price row are filled in.
                Grid.SetColumn(stackDesc, 1);

                Label lblBrancName = new Label
                {
                    TextColor = (Color) FindTemplateResource(this, "MyButtonColor"),
                    FontFamily = "BoldSFProDisplay",
                    FontSize = 15,
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation
                };

                lblBrancName.SetBinding(Label.TextProperty, new Binding("Name"));
                stackDesc.Children.Add(lblBrancName);

                Label lblDesc = new Label
                {
                    TextColor = (Color) FindTemplateResource(this, "MyTextColor"),
                    FontFamily = "RegularPoppins",
                    FontSize = 12,
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation
                };

                lblDesc.SetBinding(Label.TextProperty, new Binding("ShortDescription"));
                stackDesc.Children.Add(lblDesc);
                /*-------------------------END GET DESC & BRANCH NAME---------------------------*/

                /*-------------------------GET ORIGINAL PRICE---------------------------*/
                StackLayout stackPrice = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                // The original price sits left of the display price, with a 20-unit right margin
                // separating the two numbers.
                Label lblOriginalPrice = new Label
                {
                    TextColor = (Color) FindTemplateResource(this, "MyTextColor"),
                    VerticalOptions = LayoutOptions.Center,
                    TextDecorations = (TextDecorations) new TextDecorationConverter().
                        ConvertFromInvariantString("Strikethrough"),
                    FontFamily = "RegularPoppins",
                    FontSize = 14,
                    Margin = new Thickness(0, 0, 20, 0)
                };
                lblOriginalPrice.SetBinding(Label.TextProperty, new Binding("OriginalPrice"));
                lblOriginalPrice.SetBinding(IsVisibleProperty, new Binding("IsOriginalPriceShow"));
                stackPrice.Children.Add(lblOriginalPrice);
                /*-------------------------END ORIGINAL PRICE---------------------------*/

                /*-------------------------GET COMMISSION---------------------------*/
                Label lblCommission = new Label
                {
                    TextColor = (Color) FindTemplateResource(this, "MyTextColor"),
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = "RegularPoppins",
                    FontSize = 14
                };

                // This 14-size label and the 17-size label below both show DisplayPrice.
                // IsPromotionPriceShow reveals this one, while IsOriginalPriceShow reveals the
                // larger one next to the struck original. When both flags are true, the price
                // shows twice; when both are false, no price label is visible.
                lblCommission.SetBinding(Label.TextProperty, new Binding("DisplayPrice"));
                lblCommission.SetBinding(IsVisibleProperty, new Binding("IsPromotionPriceShow"));

                stackPrice.Children.Add(lblCommission);
                /*-------------------------END COMMISSION---------------------------*/

                /*-------------------------GET DISCOUNTED PRICE---------------------------*/
                Label lblDisplayPrice = new Label
                {
                    TextColor = (Color) FindTemplateResource(this, "MyTextColor"),
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = "RegularPoppins",
                    FontSize = 17
                };

                lblDisplayPrice.SetBinding(Label.TextProperty, new Binding("DisplayPrice"));
                lblDisplayPrice.SetBinding(IsVisibleProperty, new Binding("IsOriginalPriceShow"));

                stackPrice.Children.Add(lblDisplayPrice);
                // The horizontal price row becomes the third line under the name and description.
                stackDesc.Children.Add(stackPrice);
                /*-------------------------END GET DISCOUNTED PRICE---------------------------*/

                gMain.Children.Add(stackDesc);

                //--OBJECT LINE
                BoxView boxLine = new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = (Color) FindTemplateResource(this, "MyLineColor")
                };

                // Zero spacing keeps the 1-unit divider directly under the grid with no gap, so
                // consecutive rows are separated by just that line.
                StackLayout stackMain = new StackLayout
                {
                    Spacing = 0,
                    Children = {gMain, boxLine}
                };

                // The outer stack is the row's root view. The binding context the list assigns to
                // it flows down to every bound child.
                return stackMain;
            });
        }
    }
}
