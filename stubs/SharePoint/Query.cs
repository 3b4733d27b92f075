// Stand-in for SharePoint's queries, done over the store: CAML <Where><Eq> with <Join> and projected
// fields (SPQuery), SPSiteDataQuery over webs and lists, and search's FullTextSqlQuery.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public class SPQuery
    {
        public string Query { get; set; }

        public string ViewFields { get; set; }

        public string Joins { get; set; }

        public string ProjectedFields { get; set; }
    }

    public class SPSiteDataQuery
    {
        public string ViewFields { get; set; }

        public string Lists { get; set; }

        public string Webs { get; set; }

        public uint RowLimit { get; set; }
    }

    public partial class SPWeb
    {
        public DataTable GetSiteData(SPSiteDataQuery query)
        {
            string scope = (string)XElement.Parse(query.Webs).Attribute("Scope");
            XElement lists = XElement.Parse(query.Lists);
            IEnumerable<SPWeb> webs = scope == "SiteCollection" ? Site.AllWebs
                : scope == "Recursive" ? El.DescendantsAndSelf("Web").Select(w => new SPWeb(Site, w)) : new[] { this };
            DataTable table = new DataTable();
            string[] fields = Caml.Fields(query.ViewFields).Select(f => (string)f.Attribute("Name")).ToArray();
            foreach (string field in fields)
            {
                table.Columns.Add(field);
            }
            // Of the Lists element only BaseType is read; SharePoint also filters by
            // ServerTemplate and other attributes, which this stub ignores.
            foreach (SPList list in webs.SelectMany(w => w.Lists).Where(l => lists.Attribute("BaseType") == null || Caml.BaseType(l.El) == (int)lists.Attribute("BaseType")))
            {
                foreach (SPListItem item in list.Items.Take((int)query.RowLimit - table.Rows.Count))
                {
                    table.Rows.Add(fields.Select(f => item[f]).ToArray());
                }
            }
            return table;
        }
    }

    internal static class Caml
    {
        internal static IEnumerable<XElement> Fields(string xml)
        {
            return XElement.Parse("<r>" + xml + "</r>").Elements();
        }

        internal static int BaseType(XElement list)
        {
            int template = (int)list.Attribute("Template");
            return template == (int)SPListTemplateType.DocumentLibrary || template == (int)SPListTemplateType.PictureLibrary ? 1 : 0;
        }

        // The items that the query's <Where><Eq> selects, with the fields projected through its joins.
        internal static IEnumerable<SPListItem> Items(SPList list, SPQuery query)
        {
            IEnumerable<SPListItem> items = list.Items;
            if (!string.IsNullOrEmpty(query.Joins))
            {
                items = items.Select(i => new SPListItem(list, new XElement(i.El))).ToList();
                foreach (XElement join in Fields(query.Joins))
                {
                    string lookup = (string)join.Descendants("FieldRef").First(f => f.Attribute("List") == null).Attribute("Name");
                    string alias = (string)join.Attribute("ListAlias");
                    SPList joined = list.ParentWeb.Lists[(string)list.El.Elements("Field").First(f => (string)f.Attribute("Name") == lookup).Attribute("List")];
                    List<XElement> projected = Fields(query.ProjectedFields).Where(f => (string)f.Attribute("List") == alias).ToList();
                    items = items.Where(i => Project(i, lookup, joined, projected)).ToList();
                }
            }
            XElement eq = string.IsNullOrEmpty(query.Query) ? null : XElement.Parse(query.Query).Element("Eq");
            if (eq != null)
            {
                string field = (string)eq.Element("FieldRef").Attribute("Name");
                items = items.Where(i => Store.LookupValue(Convert.ToString(i[field])) == eq.Element("Value").Value);
            }
            return items;
        }

        // An inner join: false when the lookup names no item of the joined list.
        private static bool Project(SPListItem item, string lookup, SPList joined, IEnumerable<XElement> projected)
        {
            string value = Convert.ToString(item[lookup]);
            SPListItem target = joined.Items.FirstOrDefault(j => value != null && value.StartsWith(j.ID + ";#"));
            foreach (XElement field in projected)
            {
                item[(string)field.Attribute("Name")] = target == null ? null : target.ID + ";#" + target[(string)field.Attribute("ShowField")];
            }
            return target != null;
        }
    }
}

namespace Microsoft.Office.Server.Search.Query
{
    using Microsoft.SharePoint;

    [Flags]
    public enum ResultType
    {
        None = 0,
        RelevantResults = 1
    }

    public class FullTextSqlQuery : IDisposable
    {
        private SPSite site;

        public FullTextSqlQuery(SPSite site)
        {
            this.site = site;
        }

        public string QueryText { get; set; }

        public ResultType ResultTypes { get; set; }

        public int RowLimit { get; set; }

        public bool TrimDuplicates { get; set; }

        public void Dispose() { }

        // SELECT columns FROM SCOPE() WHERE "Scope"='name' AND Contains(column,'term'): the items
        // whose URL lies under one of the scope's URLs and whose column holds the term.
        public ResultTableCollection Execute()
        {
            Match query = Regex.Match(QueryText, @"SELECT\s+(.*?)\s+FROM.*""Scope""='(.*?)'\s+AND\s+Contains\((\w+),'(.*?)'\)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            string[] columns = query.Groups[1].Value.Split(',').Select(c => c.Trim()).ToArray();
            string[] scope = site.El.Document.Root.Descendants("SearchScope").Where(s => (string)s.Attribute("Name") == query.Groups[2].Value)
                .Select(s => (string)s.Attribute("Url")).ToArray();
            DataTable table = new DataTable();
            foreach (string column in columns)
            {
                table.Columns.Add(column);
            }
            var results = site.El.Document.Root.Elements("Site").SelectMany(s => new SPSite(s).AllWebs).SelectMany(w => w.Lists)
                .SelectMany(l => l.Items).Select(i => new { Item = i, Path = i.ParentList.ParentWeb.Url + "/" + i.Url })
                .Where(r => scope.Any(u => r.Path.StartsWith(u, StringComparison.OrdinalIgnoreCase))
                    && Convert.ToString(r.Item[query.Groups[3].Value]).IndexOf(query.Groups[4].Value, StringComparison.OrdinalIgnoreCase) >= 0);
            // TrimDuplicates and ResultTypes are never read in this stub, so no duplicates are
            // removed as SharePoint search would remove them.
            foreach (var result in results.Take(RowLimit))
            {
                table.Rows.Add(columns.Select(c => c == "Path" ? result.Path : result.Item[c]).ToArray());
            }
            return new ResultTableCollection { Relevant = new ResultTable(table.CreateDataReader()) };
        }
    }

    public class ResultTableCollection
    {
        internal ResultTable Relevant;

        /// <summary>
        /// The requested result type is ignored and the relevant results always come back, whereas
        /// SharePoint returns the table for the type asked for.
        /// </summary>
        public ResultTable this[ResultType requestedResultType] { get { return Relevant; } }
    }

    public class ResultTable : IDataReader
    {
        private IDataReader reader;

        internal ResultTable(IDataReader reader)
        {
            this.reader = reader;
        }

        public object this[int i] { get { return reader[i]; } }
        public object this[string name] { get { return reader[name]; } }
        public int Depth { get { return reader.Depth; } }
        public bool IsClosed { get { return reader.IsClosed; } }
        public int RecordsAffected { get { return reader.RecordsAffected; } }
        public int FieldCount { get { return reader.FieldCount; } }
        public void Close() { reader.Close(); }
        public void Dispose() { reader.Dispose(); }
        public bool GetBoolean(int i) { return reader.GetBoolean(i); }
        public byte GetByte(int i) { return reader.GetByte(i); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
        public char GetChar(int i) { return reader.GetChar(i); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return reader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
        public IDataReader GetData(int i) { return reader.GetData(i); }
        public string GetDataTypeName(int i) { return reader.GetDataTypeName(i); }
        public DateTime GetDateTime(int i) { return reader.GetDateTime(i); }
        public decimal GetDecimal(int i) { return reader.GetDecimal(i); }
        public double GetDouble(int i) { return reader.GetDouble(i); }
        public Type GetFieldType(int i) { return reader.GetFieldType(i); }
        public float GetFloat(int i) { return reader.GetFloat(i); }
        public Guid GetGuid(int i) { return reader.GetGuid(i); }
        public short GetInt16(int i) { return reader.GetInt16(i); }
        public int GetInt32(int i) { return reader.GetInt32(i); }
        public long GetInt64(int i) { return reader.GetInt64(i); }
        public string GetName(int i) { return reader.GetName(i); }
        public int GetOrdinal(string name) { return reader.GetOrdinal(name); }
        public DataTable GetSchemaTable() { return reader.GetSchemaTable(); }
        public string GetString(int i) { return reader.GetString(i); }
        public object GetValue(int i) { return reader.GetValue(i); }
        public int GetValues(object[] values) { return reader.GetValues(values); }
        public bool IsDBNull(int i) { return reader.IsDBNull(i); }
        public bool NextResult() { return reader.NextResult(); }
        public bool Read() { return reader.Read(); }
    }
}
