using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using System.Linq;

using Microsoft.SharePoint;

namespace OrgChart.OrgChartWebPart
{
	public class OrgChartWebPartUserControl : System.Web.UI.UserControl
	{
        protected Label lblChartHtml;

        private string orgDOMstart = "<ul id=\"org\" style=\"display:none\"><li>Org Chart<ul>";
        private string orgBody = string.Empty;
        private string orgDOMEnd = "</ul></li></ul>" ;

        private string childRecords = string.Empty;

        private List<SPListItem> listItems = null;

        private string image = string.Empty;

		protected void Page_Load(object sender, EventArgs e)
		{
            BuildOrgChart();
		}

        /// <summary>
        /// Build the DOM with the html
        /// </summary>
        private void BuildOrgChart() 
        {
            // Get the current web URL
            string currentWeb = SPContext.Current.Web.Url;

            // The list is read from the site's root web, not the current web, so the feature must
            // be active on the root web.
            using (SPSite site = new SPSite(currentWeb))
            {
                SPWeb web = site.RootWeb;
                SPList list = web.Lists.TryGetList("OrgChart");
                // Get all items as List<SPListItem>; with no list there are none and the chart is empty
                listItems = list == null ? new List<SPListItem>() : GetListItemsAsList(list.Items);
            }

            // Get the items which don't have any Manager value
            List<SPListItem> parentItems = listItems.Where(i => (i["Manager"] == null ? "" : i["Manager"]).ToString() == "").ToList<SPListItem>();
            foreach (SPListItem item in parentItems)
            {
                GenerateChildRecords(item);
                orgBody  += childRecords;
                // childRecords is shared by every recursive call, so it must be cleared before the
                // next root or that root's markup would be appended twice.
                childRecords = string.Empty;
            }

            // The wrapper is hidden by its inline style, so it renders invisibly unless client
            // script shows it.
            lblChartHtml.Text = orgDOMstart + orgBody + orgDOMEnd;
        }

        /// <summary>
        /// Get all the immediate child records for a given item
        /// </summary>
        /// <param name="item"></param>
        private void GenerateChildRecords(SPListItem item)
        {
            // A lookup value is stored as "id;#text", so the part before ';' is the manager's ID;
            // children are matched by ID, not name, so employees with the same name keep their own
            // reports.
            List<SPListItem> childItems = listItems.Where(i => (i["Manager"] == null ? "" : i["Manager"].ToString().Split(';')[0]) == item.ID.ToString()).ToList<SPListItem>();
            if (childItems.Count > 0)
            {
                image = "<img class='image' src='../../../_layouts/OrgChart/Img/Collapse.png'></img>";
            }
            else
            {
                image = string.Empty;
            }
            // Names and titles are HTML-encoded because they come from user-editable list fields.
            childRecords += "<li>" + image + "&nbsp;<span style='font-size: .9em'><u>" + HttpUtility.HtmlEncode(Convert.ToString(item["Employee"])) + "</u></span><br><span style='font-size: .8em'>&nbsp;&nbsp;"+ HttpUtility.HtmlEncode(Convert.ToString(item["Designation"])) + "</span>";
            
           // Children are written inside this item's li, so the item is closed only after its
           // nested list; a manager cycle with no empty root is never reached, and a cycle below a
           // root recurses without end.
           if(childItems.Count > 0)
            {
                childRecords += "<ul>" ;

                foreach (SPListItem childItem in childItems)
                {
                    GenerateChildRecords(childItem);
                }

                childRecords += "</ul></li>";
            }
            else
            {
                childRecords += "</li>";
            }
        }

        /// <summary>
        /// Converts the SPListItemCollection destination to a List of the SPListItemCollection
        /// </summary>
        /// <param name="liCol"></param>
        /// <returns></returns>
        private List<SPListItem> GetListItemsAsList(SPListItemCollection liCol)
        {
            // Copying into a List allows the repeated LINQ scans done for every node without
            // requerying the collection.
            List<SPListItem> lstSPListItems = new List<SPListItem>();
            foreach (SPListItem item in liCol)
            {
                lstSPListItems.Add(item);
            }

            return lstSPListItems;
        }
    }
}
