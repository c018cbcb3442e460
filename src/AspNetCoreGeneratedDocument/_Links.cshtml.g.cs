#pragma warning disable 1591
#pragma warning disable 1998

namespace AspNetCoreGeneratedDocument
{
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Localization;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Razor.Internal;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor.Hosting;

    [RazorCompiledItemMetadata("Identifier", "/Views/Analytics/_Links.cshtml")]
    [System.Runtime.CompilerServices.CreateNewOnMetadataUpdate]
    internal sealed class Views_Analytics__Links : RazorPage<object>
    {
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\r\n<div class=\"app-main-layout-header\">\r\n    <div class=\"app-main-layout-wrapper header\">\r\n        <div class=\"page-heading\"><h2>");
            Write(localizer["Analytics"].Value.ToString());
            WriteLiteral("</h2></div>\r\n        <div class=\"page-tabs-menu\">");
            WriteTabLink("AFT", "AnalyzeDay");
            WriteTabLink("AFW", "AnalyzeWeek");
            WriteTabLink("AFM", "AnalyzeMonth");
            WriteTabLink("AFY", "AnalyzeYear");
            WriteLiteral("\r\n        </div>\r\n    </div>\r\n</div>");
        }

        private void WriteTabLink(string textKey, string actionName)
        {
            WriteLiteral("\r\n            <li class=\"page-tab-link revenue\">");
            Write(Html.ActionLink(localizer[textKey].Value.ToString(), actionName, "Analytics"));
            WriteLiteral("</li>");
        }

        [RazorInject]
        public IViewLocalizer localizer { get; private set; }

        [RazorInject]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }

        [RazorInject]
        public IUrlHelper Url { get; private set; }

        [RazorInject]
        public IViewComponentHelper Component { get; private set; }

        [RazorInject]
        public IJsonHelper Json { get; private set; }

        [RazorInject]
        public IHtmlHelper<object> Html { get; private set; }
    }
}

#pragma warning restore 1998
#pragma warning restore 1591
