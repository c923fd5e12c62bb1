using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace OrgChart.OrgChartWebPart
{
    [ToolboxItemAttribute(false)]
	public class OrgChartWebPart : WebPart
	{
        //The following path is a path to an ASCX file in Visual Studio.
        //You can create different ASCX files and re-point these paths to display different web part user controls.
        private const string _ascxPath = @"~/_CONTROLTEMPLATES/OrgChart/OrgChartWebPart/OrgChartWebPartUserControl.ascx";

        /// <summary>
        /// Rendering is delegated to the user control, which builds its markup in its own page
        /// load.
        /// </summary>
        protected override void CreateChildControls()
        {
            // The control at the path is loaded on each request and added as the only child, so
            // everything it renders comes from its own page lifecycle.
            Control control = Page.LoadControl(_ascxPath);

            Controls.Add(control);
        }
	}
}
