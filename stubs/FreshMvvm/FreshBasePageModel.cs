// Stands in for FreshMvvm's FreshBasePageModel: the base of the app's page models. Holds the page it drives and
// its navigation methods, receives Init/ReverseInit data, hears the page appear and disappear, and raises
// PropertyChanged for bindings.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace FreshMvvm
{
    public abstract class FreshBasePageModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Page CurrentPage { get; internal set; }

        public FreshBasePageModel PreviousPageModel { get; internal set; }

        public IPageModelCoreMethods CoreMethods { get; internal set; }

        internal string CurrentNavigationServiceName { get; set; }

        // True for the root page model of a navigation pushed with PushPageModelWithNewNavigation: popping it
        // closes that modal navigation.
        internal bool IsModalFirstChild { get; set; }

        public virtual void Init(object initData)
        {
        }

        public virtual void ReverseInit(object returnedData)
        {
        }

        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
        }

        protected virtual void ViewIsDisappearing(object sender, EventArgs e)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        internal void WireEvents(Page page)
        {
            page.Appearing += (sender, e) => ViewIsAppearing(sender, e);
            page.Disappearing += (sender, e) => ViewIsDisappearing(sender, e);
        }
    }
}
