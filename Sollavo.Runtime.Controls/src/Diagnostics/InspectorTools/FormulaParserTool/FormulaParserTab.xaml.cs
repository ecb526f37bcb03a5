/*
 * Shows a formula-parser view once a formset view model, an active element and a non-empty formula
 * are all known, and a "Formula not available" text block until then. The view model can come from
 * the FormsetViewModel dependency property or from the CLR property. The element and formula can
 * come from the ActiveWatch property or from UpdateActiveElement. Each of these entry points
 * stores its piece in a field and calls VerifyContent, so the pieces can arrive in any order.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.FormulaParserTool
{
    public partial class FormulaParserTab
    {
        /// <summary>
        /// Holds the value last set through either the dependency-property callback or the CLR
        /// setter; VerifyContent reads this field, not the dependency property.
        /// </summary>
        private IFormsetViewModel _formsetViewModel = null;
        private IActiveFormsetElement _activeElement; 
        private string _formula;

        public FormulaParserTab()
        {
            InitializeComponent();
        }

        #region FormsetViewModel property

        /// <summary>
        /// The static Get/Set accessors accept any DependencyObject, so the callback can fire on
        /// objects that are not tabs.
        /// </summary>
        public static readonly DependencyProperty FormsetViewModelProperty = DependencyProperty.Register(
            "FormsetViewModel", typeof(IFormsetViewModel), typeof(FormulaParserTab), 
            new PropertyMetadata(null, FormsetViewModelChanged));


        [ItemCanBeNull]
        public static IFormsetViewModel GetFormsetViewModel(DependencyObject d)
        {
            return (IFormsetViewModel)d.GetValue(FormsetViewModelProperty);
        }

        public static void SetFormsetViewModel(DependencyObject d, [ItemCanBeNull] IFormsetViewModel value)
        {
            d.SetValue(FormsetViewModelProperty, value);
        }

        private static void FormsetViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Values set on other kinds of objects are ignored here.
            var tab = d as FormulaParserTab; if (tab == null) return;
            tab._formsetViewModel = e.NewValue as IFormsetViewModel;
            tab.VerifyContent();
        }

        public IFormsetViewModel FormsetViewModel
        {
            get
            {
                return _formsetViewModel;
            }
            // This writes the field directly without setting FormsetViewModelProperty, so
            // GetFormsetViewModel does not see a value assigned here.
            set
            {
                _formsetViewModel = value;
                VerifyContent();
            }
        }



        #endregion


        #region ActiveWatch property

        public static readonly DependencyProperty ActiveWatchProperty = DependencyProperty.Register(
            "ActiveWatch", typeof(IWatchedCell), typeof(FormulaParserTab), new PropertyMetadata(default(IWatchedCell), ActiveWatchChanged));



        [ItemCanBeNull]
        public static IWatchedCell GeActiveWatch(DependencyObject d)
        {
            return (IWatchedCell)d.GetValue(ActiveWatchProperty);
        }

        public static void SetActiveWatch(DependencyObject d, [ItemCanBeNull] IWatchedCell value)
        {
            d.SetValue(ActiveWatchProperty, value);
        }

        private static void ActiveWatchChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tab = d as FormulaParserTab; if (tab == null) return;
            var newValue = e.NewValue as IWatchedCell;
            // A null watch returns early, so the previous element and formula stay in place and
            // the content is not rebuilt.
            if (newValue == null) return;
            tab._activeElement = newValue.MatrixCell;
            tab._formula = newValue.Formula;
            tab.VerifyContent();
        }


        #endregion


        /// <summary>
        /// The non-attached way to set the element and formula; it replaces both and rebuilds the
        /// content.
        /// </summary>
        public void UpdateActiveElement([NotNull] IActiveFormsetElement activeElement, string formula)
        {
            _activeElement = activeElement;
            _formula = formula;
            VerifyContent();
        }

        /// <summary>
        /// Rebuilds Content on every call, so each change creates a new FormulaParserView and
        /// discards any tree selection. For example, a view model and element with an empty formula
        /// still give the placeholder text.
        /// </summary>
        private void VerifyContent()
        {
            if (_formsetViewModel != null && _activeElement != null && !string.IsNullOrEmpty(_formula))
            {
                Content = new FormulaParserView(_formsetViewModel, _activeElement, _formula);
            }
            else
            {
                Content = new TextBlock
                {
                    Text = "Formula not available"
                };
            }
        }
    }
}
