/*
 * Tests the chart web part in two ways: end to end, by starting the example host under mono on a
 * free port and fetching Default.aspx, and in process, by running the user control's Page_Load
 * against stub lists. Employee and Chart build the expected markup, so both tests compare exact
 * HTML: each employee's li holds its reports in a nested ul, and only an employee with reports
 * gets the collapse image.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Web;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using OrgChart.OrgChartWebPart;
using Xunit;

namespace OrgChart.Tests
{
    public class WebPartTests
    {
        /// <summary>
        /// One employee's markup as the chart writes it, with the reports' markup nested inside.
        /// </summary>
        private static string Employee(string name, string designation, params string[] reports)
        {
            string image = reports.Length > 0 ? "<img class='image' src='../../../_layouts/OrgChart/Img/Collapse.png'></img>" : string.Empty;
            string nested = reports.Length > 0 ? "<ul>" + string.Concat(reports) + "</ul>" : string.Empty;
            return "<li>" + image + "&nbsp;<span style='font-size: .9em'><u>" + name + "</u></span><br><span style='font-size: .8em'>&nbsp;&nbsp;" + designation + "</span>" + nested + "</li>";
        }

        private static string Chart(params string[] roots)
        {
            return "<ul id=\"org\" style=\"display:none\"><li>Org Chart<ul>" + string.Concat(roots) + "</ul></li></ul>";
        }

        [Fact]
        public void ExampleHostShowsTheSampleChartUntilTheFeatureIsDeactivated()
        {
            // Port 0 makes the system pick a free loopback port; the listener is stopped again so
            // the host can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Host.Main takes the parent of the exe's directory as the site root, so the site
            // served is example/site.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example/site/bin/OrgChart.Example.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process host = Process.Start(start))
            using (WebClient client = new WebClient())
            {
                try
                {
                    // The host prints its "Serving" line only after the listener has started, so
                    // reading it waits until requests can be answered.
                    host.StandardOutput.ReadLine();
                    string page = "http://127.0.0.1:" + port + "/Default.aspx";
                    string steve = Employee("Steve", "CTO", Employee("Andrew", "Sr VP", Employee("Thomas", "Sr VP")));
                    string tom = Employee("Tom", "COO", Employee("Mary", "Sr VP"));
                    // The expected chart matches the sample items: John with Steve and Tom beneath
                    // him, and Test as a second root.
                    Assert.Contains(Chart(Employee("John", "CEO", steve, tom), Employee("Test", "XYZ")), client.DownloadString(page + "?feature=activate"));
                    Assert.Contains("deactivated", client.DownloadString(page + "?feature=deactivate"));
                    // With the list gone the chart keeps its frame but has no roots.
                    Assert.Contains(Chart(), client.DownloadString(page));
                }
                finally
                {
                    // Host.Main loops forever, so the process has to be killed.
                    host.Kill();
                }
            }
        }

        /// <summary>
        /// Runs the user control's page load for the site at the URL, as a request to it would.
        /// </summary>
        private class ChartControl : OrgChartWebPartUserControl
        {
            public string ChartFor(string url)
            {
                HttpContext.Current = new HttpContext(new HttpRequest(string.Empty, url, string.Empty), new HttpResponse(TextWriter.Null));
                lblChartHtml = new Label();
                Page_Load(this, EventArgs.Empty);
                return lblChartHtml.Text;
            }
        }

        private static SPListItem AddItem(SPList list, string employee, string designation, object manager)
        {
            SPListItem item = list.Items.Add();
            item["Employee"] = employee;
            item["Designation"] = designation;
            item["Manager"] = manager;
            item.Update();
            return item;
        }

        [Fact]
        public void ChartWritesEachRootOnceEncodedWithItsOwnReports()
        {
            SPWeb web = new SPSite("http://roots").RootWeb;
            SPList list = web.Lists[web.Lists.Add("OrgChart", string.Empty, SPListTemplateType.GenericList)];
            SPListItem ann = AddItem(list, "Ann", "CEO", null);
            AddItem(list, "<b>Bob</b>", "R&D", null);
            // Ann was saved first, so the lookup value is "1;#Ann".
            AddItem(list, "Cat", "CTO", new SPFieldLookupValue(ann.ID, "Ann"));
            AddItem(list, "Ann", "CFO", null);

            // The CFO shares the name Ann, yet Cat should appear only under the CEO, item 1; Bob's
            // tags and the ampersand in R&D should come out HTML-encoded.
            Assert.Equal(Chart(Employee("Ann", "CEO", Employee("Cat", "CTO")), Employee("&lt;b&gt;Bob&lt;/b&gt;", "R&amp;D"), Employee("Ann", "CFO")), new ChartControl().ChartFor("http://roots/sub/page.aspx"));
        }
    }
}
