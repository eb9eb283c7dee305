// Stands in for Acr.UserDialogs' platform dialogs: no screen here, so it prints what a user would see. One loading
// indicator shows at a time; hiding it (by HideLoading or by disposing it) is done once, later hides do nothing.
using System;

namespace Acr.UserDialogs
{
    internal class UserDialogsImplementation : IUserDialogs
    {
        readonly object _gate = new object();
        ProgressDialog _shown;

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true)
        {
            var dialog = new ProgressDialog(this, title);
            if (show)
            {
                lock (_gate)
                {
                    _shown = dialog;
                }
                Console.WriteLine($"[Loading] shown: {title}");
            }
            return dialog;
        }

        public void HideLoading()
        {
            Hide(null);
        }

        internal void Hide(ProgressDialog dialog)
        {
            ProgressDialog hidden;
            lock (_gate)
            {
                if (_shown == null || (dialog != null && _shown != dialog))
                {
                    return;
                }
                hidden = _shown;
                _shown = null;
            }
            Console.WriteLine($"[Loading] hidden: {hidden.Title}");
        }

        public IDisposable Toast(ToastConfig config)
        {
            Console.WriteLine($"[Toast] ({config.Position}) {config.Message}");
            return new ToastHandle();
        }

        // A printed toast has nothing left on screen to take away.
        internal class ToastHandle : IDisposable
        {
            public void Dispose()
            {
            }
        }

        internal class ProgressDialog : IProgressDialog
        {
            readonly UserDialogsImplementation _owner;

            public ProgressDialog(UserDialogsImplementation owner, string title)
            {
                _owner = owner;
                Title = title;
            }

            public string Title { get; }

            public void Dispose()
            {
                _owner.Hide(this);
            }
        }
    }
}
