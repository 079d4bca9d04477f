// Stand-in for the CAD host: block attributes. A block definition holds attribute definitions
// (tag, prompt, default); an insert holds its attribute references (tag and value), which the
// COM view returns from GetAttributes.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>An attribute's text placed in a block definition: its tag and default value.</summary>
    public partial class AttributeDefinition : DBText
    {
        public string Tag { get; set; }
        public string Prompt { get; set; }
        public override string DxfName { get { return "ATTDEF"; } }
        public override string ListDetail() { return Tag + "=" + base.ListDetail(); }
    }

    /// <summary>An attribute of one insert: its tag and value.</summary>
    public partial class AttributeReference : DBText
    {
        public string Tag { get; set; }
        public override string DxfName { get { return "ATTRIB"; } }
    }

    public partial class BlockReference
    {
        internal readonly List<AttributeReference> Attributes = new List<AttributeReference>();

        /// <summary>Adds an attribute to this insert (registered in the insert's database).</summary>
        internal void AppendAttribute(AttributeReference attribute)
        {
            Database.Register(attribute);
            attribute.OwnerId = ObjectId;
            Attributes.Add(attribute);
        }
    }
}

namespace AutoCAD
{
    public partial class AcadObject
    {
        static AcadObject CreateAttribute(DBObject target)
        {
            if (target is AttributeReference)
                return new AcadAttributeReference();
            if (target is AttributeDefinition)
                return new AcadAttribute();
            return null;
        }
    }

    public partial class AcadAttributeReference : AcadText
    {
        public override string ObjectName { get { return "AcDbAttribute"; } }

        public string TagString
        {
            get { return ((AttributeReference)Target).Tag; }
            set { ((AttributeReference)Target).Tag = value; }
        }
    }

    public partial class AcadAttribute : AcadText
    {
        public override string ObjectName { get { return "AcDbAttributeDefinition"; } }

        public string TagString
        {
            get { return ((AttributeDefinition)Target).Tag; }
            set { ((AttributeDefinition)Target).Tag = value; }
        }
    }
}
