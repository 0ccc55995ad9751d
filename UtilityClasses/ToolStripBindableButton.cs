/*
 * Gives a tool strip button Windows Forms data binding through lazily created binding members.
 */
using System.Windows.Forms;

namespace UtilityClasses
{
    public class ToolStripBindableButton: ToolStripButton, IBindableComponent
    {
        private ControlBindingsCollection _dataBindings;
        public ControlBindingsCollection DataBindings
        {
            get
            {
                // Created on first access and tied to this button as the binding target.
                return _dataBindings ?? (_dataBindings = new ControlBindingsCollection(this));
            }

        }

        private BindingContext _bindingContext;
        public BindingContext BindingContext
        {
            get
            {
                // Assigning null makes the next read build a fresh context.
                return _bindingContext ?? (_bindingContext = new BindingContext());
            }
            set
            {
                _bindingContext = value;
            }
        }

    }
}
