/*
 * Two XAML markup extensions look up a key in the AppResources string table for the current
 * AppResources.Culture and return the translated string. One takes the key through Text and the
 * other through Placeholder. Each lookup builds a new ResourceManager over this assembly.
 */
using System;
using VisitorUserApp.Resources.Language;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp
{
    /// <summary>
    /// Lets XAML pass the key as the extension's content, for example {local:Translate SomeKey},
    /// instead of writing Text=.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private const string ResourceId = "VisitorUserApp.Resources.Language.AppResources";
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // With no key set, it returns null and does no lookup.
            if (Text == null)
            {
                return null;
            }
            else
            {
                var resmgr = new System.Resources.ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);

                // GetString returns null for a missing key, so the target property then receives
                // null.
                string text = resmgr.GetString(Text, AppResources.Culture);
                return text;
            }
        }
    }

    [ContentProperty("Placeholder")]
    public class TranslatePlaceHolderExtension : IMarkupExtension
    {
        private const string ResourceId = "VisitorUserApp.Resources.Language.AppResources";
        public string Placeholder { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Placeholder == null)
            {
                return null;
            }
            else
            {
                // Uses TranslateExtension's assembly, which is the same assembly that holds this
                // class.
                var resmgr = new System.Resources.ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);

                string text = resmgr.GetString(Placeholder, AppResources.Culture);
                return text;
            }
        }
    }
}
