// Stands in for Acr.UserDialogs' ToastConfig and ToastPosition: the text of a toast and where it shows.
namespace Acr.UserDialogs
{
    public enum ToastPosition
    {
        Top,
        Bottom
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        public ToastPosition Position { get; set; } = ToastPosition.Bottom;
    }
}
