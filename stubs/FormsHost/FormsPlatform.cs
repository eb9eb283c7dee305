// Stands in for the phone's Xamarin.Forms platform (what the Android head's Forms.Init and LoadApplication set
// up): the platform services, the device, the system resources, a screen that shows the application's page (it
// sends Appearing and Disappearing as pages come and go, as a phone does when it draws them; it draws lists'
// headers and footers and completes an animated push after the animation), and the dialogs, which it prints and
// answers from Answers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public static class FormsPlatform
    {
        private static readonly object Subscriber = new object();
        private static readonly object ScreenLock = new object();
        private static readonly HashSet<Page> WatchedContainers = new HashSet<Page>();
        private static List<Page> _shownPages = new List<Page>();
        private static Application _application;
        private static bool _installed;

        /// <summary>
        /// The user's answers to the next dialogs, in order: a bool answers an alert (true = accept); a string
        /// answers an action sheet (the button tapped), a prompt (the text entered) or an alert (accepted when it
        /// is the accept text). With none queued a dialog is dismissed: an alert answers false, an action sheet
        /// its cancel text, a prompt null.
        /// </summary>
        public static ConcurrentQueue<object> Answers { get; } = new ConcurrentQueue<object>();

        /// <summary>Every dialog shown, as "title: message", oldest first.</summary>
        public static ConcurrentQueue<string> Shown { get; } = new ConcurrentQueue<string>();

        /// <summary>The folder that holds the application's isolated store.</summary>
        public static string StorageFolder { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "FormsHost");

        /// <summary>The innermost page on screen (the application's top modal or main page, down through the
        /// current page of each navigation and tabbed page).</summary>
        public static Page ShownPage
        {
            get
            {
                lock (ScreenLock)
                {
                    return _shownPages.LastOrDefault();
                }
            }
        }

        public static void Install()
        {
            if (_installed)
            {
                return;
            }
            _installed = true;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName,
                (page, args) => args.SetResult(AnswerAlert(args.Title, args.Message, args.Accept, args.Cancel)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName,
                (page, args) => args.SetResult(AnswerActionSheet(args.Title, args.Cancel, args.Destruction, args.Buttons?.ToArray())));
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName,
                (page, args) => args.SetResult(AnswerPrompt(args.Title, args.Message, args.Accept, args.Cancel, args.InitialValue)));
        }

        /// <summary>
        /// Does what the phone does when it loads and starts the application: sends Start, then shows its page,
        /// and from then on follows the main page, the modal stack and the current page of each navigation and
        /// tabbed page on screen: pages that come into view get Appearing, pages that leave it get Disappearing.
        /// </summary>
        public static void LoadApplication(Application application)
        {
            _application = application;
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    // As on the phone, a new main page takes the place of everything shown: open modals close.
                    while (application.NavigationProxy.ModalStack.Count > 0)
                    {
                        application.NavigationProxy.PopModalAsync(false);
                    }
                    RefreshScreen();
                }
            };
            application.ModalPushed += (sender, e) => RefreshScreen();
            application.ModalPopped += (sender, e) => RefreshScreen();
            application.SendStart();
            RefreshScreen();
        }

        public static bool AnswerAlert(string title, string message, string accept, string cancel)
        {
            Console.WriteLine("[alert] " + title + ": " + message + Buttons(accept, cancel));
            Shown.Enqueue(title + ": " + message);
            bool result = false;
            if (Answers.TryDequeue(out var answer))
            {
                result = answer is bool accepted ? accepted : accept != null && Equals(answer?.ToString(), accept);
            }
            Console.WriteLine("[alert] answered: " + (result ? accept : cancel));
            return result;
        }

        public static string AnswerActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            Shown.Enqueue(title + ": ");
            Console.WriteLine("[action sheet] " + title + Buttons(new[] { destruction }.Concat(buttons ?? new string[0]).Concat(new[] { cancel }).ToArray()));
            var result = cancel;
            if (Answers.TryDequeue(out var answer))
            {
                result = answer?.ToString();
            }
            Console.WriteLine("[action sheet] answered: " + result);
            return result;
        }

        public static string AnswerPrompt(string title, string message, string accept, string cancel, string initialValue)
        {
            Shown.Enqueue(title + ": " + message);
            Console.WriteLine("[prompt] " + title + ": " + message + " (" + initialValue + ")" + Buttons(accept, cancel));
            string result = null;
            if (Answers.TryDequeue(out var answer))
            {
                result = answer?.ToString();
            }
            Console.WriteLine("[prompt] answered: " + (result ?? "(dismissed)"));
            return result;
        }

        private static string Buttons(params string[] buttons)
        {
            return string.Concat(buttons.Where(b => b != null).Select(b => " [" + b + "]"));
        }

        private static void RefreshScreen()
        {
            List<Page> pages;
            List<Page> hidden;
            lock (ScreenLock)
            {
                pages = new List<Page>();
                var page = _application.MainPage?.Navigation.ModalStack.LastOrDefault() ?? _application.MainPage;
                while (page != null)
                {
                    pages.Add(page);
                    page = (page as IPageContainer<Page>)?.CurrentPage;
                }
                hidden = _shownPages.Where(p => !pages.Contains(p)).ToList();
                _shownPages = pages;
                foreach (var shownPage in pages)
                {
                    if (shownPage is IPageContainer<Page> && WatchedContainers.Add(shownPage))
                    {
                        shownPage.PropertyChanged += OnContainerPropertyChanged;
                        if (shownPage is INavigationPageController navigation)
                        {
                            navigation.PushRequested += OnPushRequested;
                        }
                    }
                }
            }
            foreach (var hiddenPage in hidden)
            {
                hiddenPage.SendDisappearing();
            }
            foreach (var shownPage in pages)
            {
                shownPage.IsPlatformEnabled = true;
                AttachListHeadersAndFooters(shownPage);
                foreach (var scrollView in shownPage.Descendants().OfType<ScrollView>())
                {
                    scrollView.ScrollToRequested -= OnScrollToRequested;
                    scrollView.ScrollToRequested += OnScrollToRequested;
                }
            }
            foreach (var shownPage in pages)
            {
                // A page that went while the others disappeared (a Disappearing handler navigated) is not shown.
                if (_shownPages.Contains(shownPage))
                {
                    shownPage.SendAppearing();
                }
            }
        }

        /// <summary>
        /// As a phone's list renderer does when it draws a list: the header and footer views become the list's
        /// children, so they take its binding context (lists inside them are drawn too).
        /// </summary>
        private static void AttachListHeadersAndFooters(Page page)
        {
            bool attached;
            do
            {
                attached = false;
                foreach (var list in page.Descendants().OfType<StructuredItemsView>().ToList())
                {
                    foreach (var view in new[] { list.Header, list.Footer }.OfType<View>().Where(v => v.Parent != list))
                    {
                        list.AddLogicalChild(view);
                        attached = true;
                    }
                }
            }
            while (attached);
        }

        /// <summary>As on the phone, an animated push completes after the page's animation, not inside the caller.</summary>
        private static void OnPushRequested(object sender, NavigationRequestedEventArgs e)
        {
            if (e.Animated)
            {
                e.Task = Task.Delay(AnimationMilliseconds).ContinueWith(t => true);
            }
        }

        private const int AnimationMilliseconds = 250;

        /// <summary>As a phone's scroll view does: it moves to the asked position and says the scroll finished.</summary>
        private static void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            var controller = (IScrollViewController)sender;
            controller.SetScrolledPosition(e.ScrollX, e.ScrollY);
            controller.SendScrollFinished();
        }

        private static void OnContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage")
            {
                RefreshScreen();
            }
        }
    }
}
