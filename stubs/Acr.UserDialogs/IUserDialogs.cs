// Stands in for Acr.UserDialogs' IUserDialogs and IProgressDialog: the loading indicator and toasts the app shows.
using System;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true);

        void HideLoading();

        IDisposable Toast(ToastConfig config);
    }

    public interface IProgressDialog : IDisposable
    {
    }
}
