using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace VisitorUserApp.Page
{
    // The constructor, the fields InitializeComponent fills and the template loaders it names; the
    // templates themselves are written in HomePage.AppointmentTemplate.cs, HomePage.EventTemplate.cs and
    // HomePage.NoticeAndGroupHeaderTemplates.cs.
    public partial class HomePage
    {
        private HomePage Home;
        private IndicatorView indicatorView;
        private CarouselView EventCarousel;
        private Grid NoticeLayout;
        private CollectionView HomeCollection;

        /// <summary>
        /// Public so the page model can hide the notices when there are none.
        /// </summary>
        public Grid _noticeLayout;

        public HomePage()
        {
            // The event and notice templates find the page by the name "Home".
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            ((INameScope)nameScope).RegisterName("Home", this);

            InitializeComponent();
            _noticeLayout = NoticeLayout;
        }

        private object LoadAppointmentTemplate()
        {
            return CreateAppointmentTemplate().CreateContent();
        }

        private object LoadEventTemplate()
        {
            return CreateEventItemTemplate().CreateContent();
        }

        private object LoadNoticeTemplate()
        {
            return CreateNoticeTemplate().CreateContent();
        }

        // The group header shows the group's icon and name.
        private object LoadGroupHeaderTemplate()
        {
            return CreateMenuItemTemplate().CreateContent();
        }
    }
}
