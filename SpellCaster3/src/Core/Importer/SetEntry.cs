using System;
using System.Collections;

namespace SpellCaster
{
    /// <summary>
    /// A set of the program's earlier version, as its .sav files hold it: a list of SpeechEntry.
    /// </summary>
    [Serializable]
    public class SetEntry
    {
        public ArrayList List { get; set; }

        public SetEntry()
        {
            List = new ArrayList();
        }
    }
}
