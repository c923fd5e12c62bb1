using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;

namespace OrgChart.Features.OrgChartList
{
    /// <summary>
    /// Activate Event Receiver
    /// </summary>
    [Guid("463a4dcc-20fc-467a-bafb-d50f3b6da080")]
    public class OrgChartListEventReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;

            if (web == null)
                return;

            // Create a list and add all the Org columns into the same.
            // This list will be used for displaying the Organization Chart.
            // The webpart will be deployed along with this feature, so the webpart will use this list and displays the
            // Org Chart
            Guid guid = web.Lists.Add("OrgChart", "Organization Structure", SPListTemplateType.GenericList);
            // The list is fetched again by the returned ID so later field and view changes apply
            // to the created list.
            SPList list = web.Lists[guid];
            list.OnQuickLaunch = true;
            list.Update();

            // Hide the title column, so that it will not be visible to the users
            SPField fldTitle = list.Fields["Title"];
            fldTitle.Hidden = true;
            fldTitle.Update();

            // Add all the fields to the List

            // Employee Name field
            string fldEmployee = list.Fields.Add("Employee", SPFieldType.Text, true);

            // Designation
            string fldDesignation = list.Fields.Add("Designation", SPFieldType.Text, true);

            // Manager's name
            string fldManager = list.Fields.AddLookup("Manager", list.ID, false);
            // The lookup points at its own list, which is how each employee names another employee
            // as manager.
            SPFieldLookup fldLookupManager = (SPFieldLookup)list.Fields[fldManager];
            // Fields will be shown in the lookup as the column name passed here
            fldLookupManager.LookupField = list.Fields["Employee"].InternalName;
            fldLookupManager.Update();

            #region Changes to the default view

            SPView view = list.DefaultView;

            // The title link column is removed from the default view because the Title field is
            // hidden and never filled.
            if (view.ViewFields.Exists("LinkTitle"))
            {
                view.ViewFields.Delete("LinkTitle");
            }

            view.ViewFields.Add(fldEmployee);
            view.ViewFields.Add(fldDesignation);
            view.ViewFields.Add(fldManager);

            // Apply the changes
            view.Update();
            #endregion


            #region Populate the lists with sample hierarchy of data

            // CEO has no manager
            SPListItem CEO = list.Items.Add();
            CEO[fldEmployee] = "John";
            CEO[fldDesignation] = "CEO";
            CEO.Update();

            SPListItem CTO = list.Items.Add();
            CTO[fldEmployee] = "Steve";
            CTO[fldDesignation] = "CTO";
            // Manager is of lookup type, so assign a lookup value like this
            CTO[fldManager] = new SPFieldLookupValue(CEO.ID, CEO[fldEmployee].ToString());
            CTO.Update();

            SPListItem COO = list.Items.Add();
            COO[fldEmployee] = "Tom";
            COO[fldDesignation] = "COO";
            COO[fldManager] = new SPFieldLookupValue(CEO.ID, CEO[fldEmployee].ToString());
            COO.Update();

            SPListItem emp1 = list.Items.Add();
            emp1[fldEmployee] = "Andrew";
            emp1[fldDesignation] = "Sr VP";
            emp1[fldManager] = new SPFieldLookupValue(CTO.ID, CTO[fldEmployee].ToString());
            emp1.Update();

            SPListItem emp2 = list.Items.Add();
            emp2[fldEmployee] = "Mary";
            emp2[fldDesignation] = "Sr VP";
            emp2[fldManager] = new SPFieldLookupValue(COO.ID, COO[fldEmployee].ToString());
            emp2.Update();

            SPListItem emp3 = list.Items.Add();
            emp3[fldEmployee] = "Thomas";
            emp3[fldDesignation] = "Sr VP";
            emp3[fldManager] = new SPFieldLookupValue(emp1.ID, emp1[fldEmployee].ToString());
            emp3.Update();

            // emp4 has no managers, so this node will be placed standalone
            SPListItem emp4 = list.Items.Add();
            emp4[fldEmployee] = "Test";
            emp4[fldDesignation] = "XYZ";
            
            emp4.Update();
            #endregion
        }

        /// <summary>
        /// The list is removed on deactivation, so all entries, including user edits, are deleted
        /// with it.
        /// </summary>
        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;

            if (web == null)
                return;

            // delete the list, while the feature is deactivated
            SPList list = web.Lists.TryGetList("OrgChart");
            // TryGetList returns null when the list was already removed, so deactivation still
            // succeeds.
            if (list != null)
                list.Delete();
        }
     }
}
