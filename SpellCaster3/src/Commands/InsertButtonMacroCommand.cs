/*
 * Undoable command that adds a button macro to a list. Execute creates the macro's icon form
 * through the home form, then inserts the macro at the stored index. UnExecute removes whatever
 * item sits at that index and deletes the icon form.
 */
using System.Collections.Generic;
using Expand.Patterns.Command;
using SpellCaster3.Core;

namespace SpellCaster3.Commands
{
    public class InsertButtonMacroCommand : ICommand
    {
        private ButtonMacro _Receiver;
        private IList<ButtonMacro> _List;
        private int _Index;
        private HomeForm _Form;

        public InsertButtonMacroCommand(HomeForm form, ButtonMacro receiver, IList<ButtonMacro> list, int index)
        {
            _Receiver = receiver;
            _List = list;
            _Index = index;
            _Form = form;
        }

        public object Receiver
        {
            get { return _Receiver; }
        }

        public void Execute()
        {
            _Form.NewIconForm(_Receiver);
            _List.Insert(_Index, _Receiver);
        }

        public void UnExecute()
        {
            _List.RemoveAt(_Index);
            _Form.DeleteIconForm(_Receiver);
        }
    }
}
