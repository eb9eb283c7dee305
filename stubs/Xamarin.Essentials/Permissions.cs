// Stands in for Xamarin.Essentials' Permissions: answers as a phone whose user granted them, unless a test sets
// Answer (e.g. Denied, as a user who refused them).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public static class Permissions
    {
        public static PermissionStatus Answer { get; set; } = PermissionStatus.Granted;

        public abstract class BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(Answer);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            Console.WriteLine($"[Permissions] would ask for {typeof(TPermission).Name}: {Answer}");
            return Task.FromResult(Answer);
        }
    }
}
