// Stands in for XF.Material (XF.Material.Forms.UI.Dialogs.MaterialDialog): the choice dialog, shown as a Forms action
// sheet on the main page, so whoever answers the page's action sheets (the platform) picks the choice.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using XF.Material.Forms.UI.Dialogs.Configurations;

namespace XF.Material.Forms.UI.Dialogs
{
    public class MaterialDialog : IMaterialDialog
    {
        public static IMaterialDialog Instance { get; } = new MaterialDialog();

        public async Task<int> SelectChoiceAsync(string title, IList<string> choices, int selectedIndex, string confirmingText = "Ok", string dismissiveText = "Cancel", MaterialConfirmationDialogConfiguration configuration = null)
        {
            var page = (Material.Application ?? Application.Current).MainPage;
            Console.WriteLine($"[MaterialDialog] {title}: {string.Join(" | ", choices)} (selected {selectedIndex})");
            var answer = await page.DisplayActionSheet(title, dismissiveText, null, choices.ToArray());
            Console.WriteLine($"[MaterialDialog] {title}: answered {answer ?? "(none)"}");
            return answer == null || answer == dismissiveText ? -1 : choices.IndexOf(answer);
        }
    }
}
