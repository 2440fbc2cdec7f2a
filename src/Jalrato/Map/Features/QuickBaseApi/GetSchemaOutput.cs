using System.Collections.Generic;
using System.Xml;

namespace Intuit.Jalrato.Map.Features.QuickBaseApi
{
    /// <summary>
    /// The reply to API_GetSchema: an application's child tables, or a table's fields.
    /// </summary>
    public class GetSchemaOutput
    {
        public TableStructured tableStructured = new TableStructured();
    }

    public class TableStructured
    {
        public ChildDatabaseIDCollection childDatabaseIDCollection = new ChildDatabaseIDCollection();
        public FieldCollection fieldCollection = new FieldCollection();
    }

    public class ChildDatabaseIDCollection
    {
        public List<ChildDatabaseID> childDatabaseIDs = new List<ChildDatabaseID>();
    }

    /// <summary>
    /// A child table: its name (e.g. _dbid_problem_reports) and its dbid.
    /// </summary>
    public class ChildDatabaseID
    {
        public string name;
        public string value;
    }

    public class FieldCollection
    {
        public List<Field> fields = new List<Field>();
    }

    /// <summary>
    /// A field as the schema gives it: its attributes (id, field_type) and child elements (label).
    /// </summary>
    public class Field
    {
        public XmlElement[] elements;
        public XmlAttribute[] attributes;
    }
}
