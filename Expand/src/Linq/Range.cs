using System.Xml.Serialization;

namespace Expand.Linq
{
    /// <summary>
    /// Integers from Minimum to Maximum, both included.
    /// </summary>
    public class Range
    {
        [XmlAttribute]
        public int Minimum { get; set; }

        [XmlAttribute]
        public int Maximum { get; set; }
    }
}
