using System.Collections.Generic;
using System.Linq;

namespace Expand.Linq
{
    /// <summary>
    /// Ranges of integers; XmlSerializer reads and writes them as Range elements.
    /// </summary>
    public class RangeCollection : List<Range>
    {
        /// <summary>
        /// The lowest value of all the ranges; throws when there is none.
        /// </summary>
        public int Minimum
        {
            get { return this.Min(range => range.Minimum); }
        }
    }
}
