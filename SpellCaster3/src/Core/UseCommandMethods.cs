/*
 * Lists the mouse actions that can trigger a command. They are stored as a byte with values 0 to 3
 * in declaration order, and each is tagged with an Italian Description text.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Expand;

namespace SpellCaster3.Core
{
    public enum UseCommandMethods : byte
    {
        [Description("Click sinistro")]
        LeftMouseClick,
        
        [Description("Doppio click sinistro")]
        LeftMouseDoubleClick,
        
        [Description("Click destro")]
        RightMouseClick,

        [Description("Doppio click destro")]
        RightMouseDoubleClick,
    }
}
