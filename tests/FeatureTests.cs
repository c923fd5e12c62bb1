/*
 * Checks the OrgChart feature receiver against the in-memory SharePoint stubs: activation on a web
 * should build the list, its fields, view and sample items, and deactivation should remove that
 * list only when the feature's parent is a web. Each test opens its own host URL because SPSite
 * keeps one root web per scheme, host and port in a static dictionary shared by the whole process,
 * so tests never see each other's lists.
 */
using System.Linq;
using Microsoft.SharePoint;
using OrgChart.Features.OrgChartList;
using Xunit;

namespace OrgChart.Tests
{
    public class FeatureTests
    {
        private static SPFeatureReceiverProperties On(object parent)
        {
            return new SPFeatureReceiverProperties { Feature = new SPFeature { Parent = parent } };
        }

        [Fact]
        public void ActivationCreatesTheListWithItsSampleHierarchy()
        {
            SPWeb web = new SPSite("http://activation").RootWeb;

            new OrgChartListEventReceiver().FeatureActivated(On(web));

            SPList list = web.Lists.TryGetList("OrgChart");
            Assert.True(list.OnQuickLaunch);
            Assert.True(list.Fields["Title"].Hidden);
            Assert.False(list.DefaultView.ViewFields.Exists("LinkTitle"));
            Assert.True(new[] { "Employee", "Designation", "Manager" }.All(list.DefaultView.ViewFields.Exists));
            SPFieldLookup manager = (SPFieldLookup)list.Fields["Manager"];
            Assert.Equal(list.ID, manager.LookupList);
            Assert.Equal("Employee", manager.LookupField);
            // An item without a manager reads null, which concatenates as nothing and leaves a
            // trailing space, as in "1 John CEO ".
            string[] items = list.Items.Cast<SPListItem>().Select(i => i.ID + " " + i["Employee"] + " " + i["Designation"] + " " + i["Manager"]).ToArray();
            // IDs 1 to 7 follow save order, and a manager is stored as "id;#name", so Steve's
            // "1;#John" points at item 1.
            Assert.Equal(new[] { "1 John CEO ", "2 Steve CTO 1;#John", "3 Tom COO 1;#John", "4 Andrew Sr VP 2;#Steve", "5 Mary Sr VP 3;#Tom", "6 Thomas Sr VP 4;#Andrew", "7 Test XYZ " }, items);
        }

        [Fact]
        public void DeactivationDeletesTheListOnceAndOnlyOnAWeb()
        {
            SPSite site = new SPSite("http://deactivation");
            OrgChartListEventReceiver receiver = new OrgChartListEventReceiver();

            // A site parent, unlike a web, is expected to leave no list behind.
            receiver.FeatureActivated(On(site));
            Assert.Null(site.RootWeb.Lists.TryGetList("OrgChart"));
            receiver.FeatureActivated(On(site.RootWeb));
            receiver.FeatureDeactivating(On(site));
            Assert.NotNull(site.RootWeb.Lists.TryGetList("OrgChart"));

            receiver.FeatureDeactivating(On(site.RootWeb));
            Assert.Null(site.RootWeb.Lists.TryGetList("OrgChart"));
            // A second deactivation, after the list is gone, must complete without throwing for
            // the test to pass.
            receiver.FeatureDeactivating(On(site.RootWeb));
        }
    }
}
