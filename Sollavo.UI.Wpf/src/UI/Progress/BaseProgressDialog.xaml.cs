/*
 * Base for progress dialogs whose closing and content-rendered handlers do nothing unless a
 * subclass overrides them.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Sollavo.UI.Wpf.UI.Progress
{
    public partial class BaseProgressDialog : StandardDialog
    {
        /// <summary>
        /// Null until this class or a subclass assigns it, since the setter is protected.
        /// </summary>
        public Prism.Commands.DelegateCommand<object> CancelAndCloseCommand { get; protected set; }


        public BaseProgressDialog()
        {
            this.InitializeComponent();
        }

        protected virtual void StandardDialog_Closing(object sender, CancelEventArgs e)
        {
        }

        protected virtual void StandardDialog_ContentRendered(Object sender, EventArgs e)
        {
        }
    }
}
