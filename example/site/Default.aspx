<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Import Namespace="Microsoft.SharePoint" %>
<%@ Import Namespace="OrgChart.Features.OrgChartList" %>
<%@ Register Assembly="OrgChart" Namespace="OrgChart.OrgChartWebPart" TagPrefix="orgchart" %>
<%-- Stands in for SharePoint's part: a page holding the web part, where ?feature=activate or
     ?feature=deactivate first does what a site administrator does to the feature on this site. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        SPFeatureReceiverProperties properties = new SPFeatureReceiverProperties { Feature = new SPFeature { Parent = SPContext.Current.Web } };
        if (Request.QueryString["feature"] == "activate")
        {
            new OrgChartListEventReceiver().FeatureActivated(properties);
        }
        else if (Request.QueryString["feature"] == "deactivate")
        {
            new OrgChartListEventReceiver().FeatureDeactivating(properties);
            part.Visible = false;
        }
    }

    /// <summary>
    /// Mono's web part can't render its own frame, so its children are rendered in its place, as a
    /// web part zone's chrome would.
    /// </summary>
    protected override void Render(HtmlTextWriter writer)
    {
        writer.Write("<html><body>");
        foreach (Control child in ((Control)part).Controls)
        {
            child.RenderControl(writer);
        }
        if (!part.Visible)
        {
            writer.Write("The OrgChart feature is deactivated.");
        }
        writer.Write("</body></html>");
    }
</script>
<orgchart:OrgChartWebPart ID="part" runat="server" />
