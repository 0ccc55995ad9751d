/*
 * Makes a tool strip combo box data-bindable by implementing IBindableComponent with lazily built
 * binding members.
 */
using System.Windows.Forms;

namespace UtilityClasses
{
    public class ToolStripBindableComboBox: ToolStripComboBox, IBindableComponent
    {
        private ControlBindingsCollection _dataBindings;
        public ControlBindingsCollection DataBindings
        {
            get
            {
                // Built once on first read, with this combo box as the binding owner.
                return _dataBindings ?? (_dataBindings = new ControlBindingsCollection(this));
            }

        }

        private BindingContext _bindingContext;
        public BindingContext BindingContext
        {
            get
            {
                // Until a context is assigned, reads create and keep a new one.
                return _bindingContext ?? (_bindingContext = new BindingContext());
            }
            set
            {
                _bindingContext = value;
            }
        }

    }
}
