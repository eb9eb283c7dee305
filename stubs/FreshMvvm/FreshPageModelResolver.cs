// Stands in for FreshMvvm's FreshPageModelResolver: builds a page model through FreshIOC, finds its page by name
// (the page model's full name with "PageModel" read as "Page", in the same assembly), and joins the two.
using System;
using Xamarin.Forms;

namespace FreshMvvm
{
    public static class FreshPageModelResolver
    {
        public static Page ResolvePageModel<T>() where T : FreshBasePageModel
        {
            return ResolvePageModel<T>(null);
        }

        public static Page ResolvePageModel<T>(object initData) where T : FreshBasePageModel
        {
            return ResolvePageModel(typeof(T), initData);
        }

        public static Page ResolvePageModel(Type type, object data)
        {
            var pageModel = (FreshBasePageModel)FreshIOC.Container.Resolve(type);
            return ResolvePageModel(data, pageModel);
        }

        internal static Page ResolvePageModel(object data, FreshBasePageModel pageModel)
        {
            var pageModelType = pageModel.GetType();
            // Only "PageModel" is turned into "Page" here, and only in the full name. FreshMvvm's
            // default mapper also turns "ViewModel" into "Page", and that mapper can be replaced.
            var pageName = pageModelType.FullName.Replace("PageModel", "Page");
            var pageType = pageModelType.Assembly.GetType(pageName);
            if (pageType == null)
            {
                throw new InvalidOperationException("FreshPageModelResolver: no page " + pageName + " for " + pageModelType.FullName);
            }
            Page page;
            try
            {
                page = (Page)Activator.CreateInstance(pageType);
            }
            catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            pageModel.WireEvents(page);
            pageModel.CurrentPage = page;
            pageModel.CoreMethods = new PageModelCoreMethods(pageModel);
            pageModel.Init(data);
            page.BindingContext = pageModel;
            return page;
        }
    }
}
