// Stands in for Acr.UserDialogs' UserDialogs: the one dialog service of the app.
namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogsImplementation();
    }
}
