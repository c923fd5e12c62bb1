// A plain in-memory stand-in for the Microsoft.SharePoint object model, which only a SharePoint
// server has: it holds just the members that OrgChart calls, and keeps sites, lists and items in
// this process's memory in place of the content database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace Microsoft.SharePoint
{
    public enum SPListTemplateType
    {
        GenericList = 100
    }

    public enum SPFieldType
    {
        Text = 2
    }

    /// <summary>
    /// Base of a feature's receiver, which the host calls when the feature changes state.
    /// </summary>
    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties)
        {
        }

        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
        }
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeature Feature { get; set; }
    }

    public class SPFeature
    {
        /// <summary>
        /// The web, site or farm the feature is activated on.
        /// </summary>
        public object Parent { get; set; }
    }

    /// <summary>
    /// Opens the site collection at a URL; one root web stands for each scheme, host and port.
    /// </summary>
    public class SPSite : IDisposable
    {
        private static readonly Dictionary<string, SPWeb> rootWebs = new Dictionary<string, SPWeb>();

        public SPSite(string url)
        {
            string siteUrl = new Uri(url).GetLeftPart(UriPartial.Authority);
            lock (rootWebs)
            {
                if (!rootWebs.ContainsKey(siteUrl))
                {
                    rootWebs.Add(siteUrl, new SPWeb(siteUrl));
                }
                RootWeb = rootWebs[siteUrl];
            }
        }

        public SPWeb RootWeb { get; private set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The context of the current request: its site's root web.
    /// </summary>
    public class SPContext
    {
        public static SPContext Current
        {
            get { return new SPContext(); }
        }

        public SPWeb Web
        {
            get { return new SPSite(HttpContext.Current.Request.Url.AbsoluteUri).RootWeb; }
        }
    }

    public class SPWeb
    {
        internal SPWeb(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }

        public SPListCollection Lists { get; } = new SPListCollection();
    }

    public class SPListCollection
    {
        private readonly List<SPList> lists = new List<SPList>();

        public SPList this[Guid id]
        {
            get { return lists.Find(list => list.ID == id); }
        }

        public Guid Add(string title, string description, SPListTemplateType templateType)
        {
            SPList list = new SPList(this, title);
            lists.Add(list);
            return list.ID;
        }

        public SPList TryGetList(string title)
        {
            return lists.Find(list => string.Equals(list.Title, title, StringComparison.OrdinalIgnoreCase));
        }

        internal void Remove(SPList list)
        {
            lists.Remove(list);
        }
    }

    /// <summary>
    /// A generic list: it starts with a Title field, and its default view shows the title's link.
    /// </summary>
    public class SPList
    {
        private readonly SPListCollection lists;

        internal SPList(SPListCollection lists, string title)
        {
            this.lists = lists;
            Title = title;
            Fields.Add("Title", SPFieldType.Text, true);
            DefaultView.ViewFields.Add("LinkTitle");
        }

        public Guid ID { get; } = Guid.NewGuid();

        public string Title { get; private set; }

        public bool OnQuickLaunch { get; set; }

        public SPFieldCollection Fields { get; } = new SPFieldCollection();

        public SPView DefaultView { get; } = new SPView();

        public SPListItemCollection Items { get; } = new SPListItemCollection();

        public void Update()
        {
        }

        public void Delete()
        {
            lists.Remove(this);
        }
    }

    public class SPFieldCollection
    {
        private readonly List<SPField> fields = new List<SPField>();

        public SPField this[string name]
        {
            get { return fields.Find(field => field.InternalName == name); }
        }

        public string Add(string name, SPFieldType type, bool required)
        {
            return Add(new SPField(name));
        }

        public string AddLookup(string name, Guid lookupListId, bool required)
        {
            return Add(new SPFieldLookup(name, lookupListId));
        }

        private string Add(SPField field)
        {
            fields.Add(field);
            return field.InternalName;
        }
    }

    public class SPField
    {
        internal SPField(string internalName)
        {
            InternalName = internalName;
        }

        public string InternalName { get; private set; }

        public bool Hidden { get; set; }

        public void Update()
        {
        }
    }

    /// <summary>
    /// A field whose value is an item of the lookup list, shown by that list's LookupField.
    /// </summary>
    public class SPFieldLookup : SPField
    {
        internal SPFieldLookup(string internalName, Guid lookupList) : base(internalName)
        {
            LookupList = lookupList;
        }

        public Guid LookupList { get; private set; }

        public string LookupField { get; set; }
    }

    public class SPView
    {
        public SPViewFieldCollection ViewFields { get; } = new SPViewFieldCollection();

        public void Update()
        {
        }
    }

    public class SPViewFieldCollection
    {
        private readonly List<string> names = new List<string>();

        public bool Exists(string name)
        {
            return names.Contains(name);
        }

        public void Add(string name)
        {
            names.Add(name);
        }

        public void Delete(string name)
        {
            names.Remove(name);
        }
    }

    public class SPListItemCollection : IEnumerable
    {
        private readonly List<SPListItem> items = new List<SPListItem>();

        public SPListItem Add()
        {
            return new SPListItem(this);
        }

        /// <summary>
        /// Takes a new item into the list and returns its ID, one more than the last given.
        /// </summary>
        internal int Join(SPListItem item)
        {
            items.Add(item);
            return items.Count;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class SPListItem
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly SPListItemCollection items;

        internal SPListItem(SPListItemCollection items)
        {
            this.items = items;
        }

        public int ID { get; private set; }

        public object this[string field]
        {
            get { return values.ContainsKey(field) ? values[field] : null; }
            set { values[field] = value; }
        }

        /// <summary>
        /// Saves the item; a new item joins its list here and so gets its ID.
        /// </summary>
        public void Update()
        {
            if (ID == 0)
            {
                ID = items.Join(this);
            }
        }
    }

    /// <summary>
    /// A lookup field's value, written as "id;#value".
    /// </summary>
    public class SPFieldLookupValue
    {
        private readonly string value;

        public SPFieldLookupValue(int lookupId, string lookupValue)
        {
            value = lookupId + ";#" + lookupValue;
        }

        public override string ToString()
        {
            return value;
        }
    }
}
