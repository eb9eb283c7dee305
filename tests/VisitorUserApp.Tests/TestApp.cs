using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FormsHost;
using FreshMvvm;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Host;
using VisitorUserApp.PageModel.Auth;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VisitorUserApp.Tests
{
    /// <summary>
    /// Starts a fresh server stand-in on a free loopback port and the app through the host's own
    /// start, with its stored state in a new folder.
    /// </summary>
    public static class TestApp
    {
        public static string ApiUrl { get; private set; }

        public static App Start()
        {
            ApiUrl = StartServer();
            var folder = Path.Combine(Path.GetTempPath(), "visitorapp-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("VISITORUSERAPP_API_URL", ApiUrl);
            Environment.SetEnvironmentVariable("AKAVACHE_PATH", Path.Combine(folder, "cache"));
            Environment.SetEnvironmentVariable("ESSENTIALS_PATH", Path.Combine(folder, "essentials"));
            FormsPlatform.StorageFolder = Path.Combine(folder, "forms");
            while (FormsPlatform.Answers.TryDequeue(out _)) { }
            while (FormsPlatform.Shown.TryDequeue(out _)) { }
            // A new launch: the last launch's pages and page models are gone, and the process-wide
            // settings start from their defaults.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            AppSettings.Instance.IsLogin = false;
            AppSettings.Instance.LastHealthPromptDateTime = null;
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync(false).Wait();
            }
            return VisitorUserApp.Host.Start.Run();
        }

        /// <summary>Restarts the app on the same server and stored state, as a phone reopening it.</summary>
        public static App Restart() => VisitorUserApp.Host.Start.Run();

        static string StartServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var url = $"http://127.0.0.1:{port}/";
            // Many servers start in one test run: no config file watchers.
            Environment.SetEnvironmentVariable("DOTNET_hostBuilder__reloadConfigOnChange", "false");
            var entry = Assembly.Load("VisitorApi").EntryPoint;
            var thread = new Thread(() => entry.Invoke(null, new object[] { new[] { "--urls", url.TrimEnd('/') } })) { IsBackground = true };
            thread.Start();
            Until(() =>
            {
                try
                {
                    using var client = new TcpClient();
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            });
            return url;
        }

        public static Xamarin.Forms.Page Shown => FormsPlatform.ShownPage;

        public static T Resolve<T>() where T : class => FreshIOC.Container.Resolve<T>();

        /// <summary>Asks the server stand-in over a route the app uses: a GET without a body, else a POST of it.</summary>
        public static T Server<T>(string path, object body = null)
        {
            using var client = new HttpClient { BaseAddress = new Uri(ApiUrl) };
            var response = body == null
                ? client.GetAsync(path).Result
                : client.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
        }

        public static T PageModel<T>() where T : class => Shown?.BindingContext as T;

        /// <summary>
        /// Waits for what an async command does in the background. A condition that reads a list
        /// while the app is still changing it (InvalidOperationException) is read again.
        /// </summary>
        public static void Until(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            InvalidOperationException midChange = null;
            bool Holds()
            {
                try
                {
                    return condition();
                }
                catch (InvalidOperationException e)
                {
                    midChange = e;
                    return false;
                }
            }
            while (!Holds())
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException($"gave up waiting; page shown: {Host.Start.Describe(Application.Current?.MainPage)}; dialogs: {string.Join(" | ", FormsPlatform.Shown)}", midChange);
                }
                Thread.Sleep(25);
            }
        }

        /// <summary>Waits for the page model's page to be shown and to take taps (its last navigation has completed).</summary>
        public static T WaitFor<T>() where T : class
        {
            Until(() => PageModel<T>() is FreshBasePageModel shown && IsBack(shown));
            return PageModel<T>();
        }

        /// <summary>Whether the page model's page is shown again and takes taps (its own navigation has completed).</summary>
        public static bool IsBack(FreshBasePageModel pageModel) => Shown?.BindingContext == pageModel && (pageModel as PageModel.BasePageModel)?.PressEnabled != false;

        public static bool Said(string text) => FormsPlatform.Shown.Any(s => s.Contains(text));

        public static LoginPageModel OpenLogin()
        {
            Start();
            WaitFor<OnBoardingPageModel>().GoLoginPageCommand.Execute(null);
            return WaitFor<LoginPageModel>();
        }

        public static void SignIn(string email, string password)
        {
            var login = OpenLogin();
            login.Email = email;
            login.Password = password;
            login.LoginCommand.Execute(null);
            Until(() => Application.Current.MainPage is TabbedPage && PageModel<VisitorUserApp.PageModel.RetailHomePageModel>() != null);
        }

        /// <summary>A tap on a text on screen: the nearest view around it with a tap gesture runs that gesture's command.</summary>
        public static void TapOn(string text) => TapOn(Shown, text);

        public static void TapOn(Element root, string text)
        {
            Element element = root.Descendants().OfType<Label>().First(l => l.Text == text);
            TapGestureRecognizer tap;
            while ((tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault()) == null)
            {
                element = element.Parent;
            }
            tap.Command.Execute(tap.CommandParameter);
        }

        /// <summary>A tap on a day of the calendar on screen, turning to the next month first when the day is in it.</summary>
        public static void TapDay(DateTime day)
        {
            var calendar = Shown.Descendants().OfType<Xamarin.Plugin.Calendar.Controls.Calendar>().Single();
            if (calendar.Month != day.Month)
            {
                calendar.NextMonthCommand.Execute(null);
            }
            TapOn(calendar, day.Day.ToString());
        }

        /// <summary>The photo that the camera and gallery stand-in answers while the action runs (its setting names a new file).</summary>
        public static byte[] WithPhoto(Action action)
        {
            var path = Path.Combine(Path.GetTempPath(), "visitorapp-tests", Guid.NewGuid().ToString("N") + ".jpg");
            var photo = Guid.NewGuid().ToByteArray();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, photo);
            Environment.SetEnvironmentVariable("MEDIA_PHOTO", path);
            try
            {
                action();
            }
            finally
            {
                Environment.SetEnvironmentVariable("MEDIA_PHOTO", null);
            }
            return photo;
        }

        public static void Answer(params object[] answers)
        {
            foreach (var answer in answers)
            {
                FormsPlatform.Answers.Enqueue(answer);
            }
        }
    }

    /// <summary>What the app prints (the stand-ins print what the phone would open or share) while it lives.</summary>
    public sealed class Printed : IDisposable
    {
        readonly TextWriter _before = Console.Out;
        readonly StringWriter _text = new StringWriter();
        readonly TextWriter _writer;

        public Printed()
        {
            _writer = TextWriter.Synchronized(_text);
            Console.SetOut(_writer);
        }

        public string Text
        {
            get
            {
                // The synchronized writer locks on itself.
                lock (_writer)
                {
                    return _text.ToString();
                }
            }
        }

        public void Dispose() => Console.SetOut(_before);
    }
}
