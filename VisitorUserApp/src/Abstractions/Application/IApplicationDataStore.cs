/*
 * Contract for saving the app's settings as a list of strings and reading them back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VisitorUserApp.Abstractions.Application
{
    public interface IApplicationDataStore
    {
        Task SaveSettings(List<string> settings);
        Task<List<string>> GetSettings();
    }
}
