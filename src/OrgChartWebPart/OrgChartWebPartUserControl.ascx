<%@ Control Language="C#" AutoEventWireup="true" Inherits="OrgChart.OrgChartWebPart.OrgChartWebPartUserControl, OrgChart" %>
<asp:Label ID="lblChartHtml" runat="server" />
<script type="text/javascript">
    // The chart is written hidden, so that it shows only once client script is running.
    document.getElementById("org").style.display = "block";
</script>
