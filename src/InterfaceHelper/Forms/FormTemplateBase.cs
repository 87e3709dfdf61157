/*
 * A Syncfusion SfForm base holding two flags for derived forms, both starting true.
 */
using Syncfusion.WinForms.Controls;

namespace InterfaceHelper.Forms
{
    public class FormTemplateBase : SfForm
    {
        protected bool _isOri = true;
        protected bool _showCloseDialog = true;
    }
}
