using VisitorUserApp.ViewModel;
using Xamarin.Forms;

namespace VisitorUserApp.CustomControl
{
    /// <summary>
    /// Picks the card template for a home item by its HomeDataType: appointments get
    /// AppointmentTemplate, events get EventTemplate.
    /// </summary>
    public class HomeDataTemplateSeletor : DataTemplateSelector
    {
        public DataTemplate AppointmentTemplate { get; set; }
        public DataTemplate EventTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return ((HomeViewModel)item).HomeDataType == HomeDataType.Event ? EventTemplate : AppointmentTemplate;
        }
    }
}
