/*
 * A page model whose only member is a parameterless constructor that calls BasePageModel's
 * constructor. It adds no properties, commands or state of its own, so all of its behavior comes
 * from the base class.
 */
using FreshMvvm;
using Newtonsoft.Json;
using Xamarin.Forms;
using Plugin.InputKit.Shared.Controls;
using Plugin.InputKit.Shared.Helpers;

using VisitorUserApp.Page.Auth;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Core;
using System.Net.Http;
using FFImageLoading.Forms;
using Acr.UserDialogs;

using VisitorUserApp.DTO.Auth;

using VisitorUserApp.ViewModel;
using VisitorUserApp.ViewModel.Auth;

namespace VisitorUserApp.PageModel.Auth
{
    public class RetailEditProfilePageModel : BasePageModel
    {

        public RetailEditProfilePageModel() : base()
        {

        }
    }
}
