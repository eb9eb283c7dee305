/*
 * Read-only settings giving the API base address, API port and storage account address.
 */
namespace VisitorUserApp.Abstractions.Core
{
    public interface IAppConfig
    {
        string ApiBaseUrl { get; }
        int ApiPort { get; }
        string StorageAccUrl { get; }
    }
}
