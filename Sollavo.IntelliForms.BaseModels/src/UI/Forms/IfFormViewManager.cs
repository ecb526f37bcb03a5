/*
 * Builds the sheet view models for one form and supplies the engines and adaptors they use. The
 * constructor reads two flags: the ShowInternalForms app setting and the form's FormulaOneUnlock
 * cell. The formatting and validation engines are created on first request and then reused. Each
 * calc-model adaptor from the base is wrapped in a ClearErrorsCalcModelAdaptorDecorator, and that
 * decorator is cached per adaptor. Every sheet view model gets a cell colour rule, the shared
 * event aggregator and a factory that parses its data template from XAML. Disposing releases every
 * cached adaptor together with its decorator.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using Prism.Events;
using Sollavo.Core.Values;
using Sollavo.Infrastructure;
using Sollavo.Infrastructure.Taxes;
using Sollavo.Infrastructure.UI;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Calculation.Validation.Rules;
using Sollavo.Runtime.Controls.Design;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements.CellDecoration;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
	public sealed class IfFormViewManager : ClientAppFormViewManager<IIfFormViewModel>
	{
		IFormattingEngine _formattingEngine;
		IValidationEngine _validationEngine;
		/// <summary>
		/// Read once in the constructor and copied into the colour rule of every sheet built
		/// afterwards.
		/// </summary>
		readonly bool _unlockAllOverridables;
		bool _disposed;

		public IfFormViewManager(IForm form, FormKey formKey, IFormPresentation formPresentation, IEventAggregator eventAggregator)
			: base(form, formKey, formPresentation, eventAggregator)
		{
			// Hidden sheets are included only when the key exists and its value is "true" in any
			// letter case; any other value keeps the base default.
			if (ConfigurationManager.AppSettings.AllKeys.Contains("ShowInternalForms") &&
				ConfigurationManager.AppSettings.Get("ShowInternalForms").EqualsIgnoreCase("true"))
			{
				CreateViewIncludesHiddenSheets = true;
			}
			// A form without this cell leaves the flag false; otherwise the cell value's boolean
			// reading decides it.
			var cell = Form.GetCellByName("FormulaOneUnlock");
			_unlockAllOverridables = cell != null && cell.Value.AsBool;
		}

		/// <summary>
		/// Maps each base adaptor to its decorator, so repeated requests for the same adaptor
		/// return one decorator rather than a new one each time.
		/// </summary>
		readonly Dictionary<ICalcModelAdaptor, ICalcModelAdaptorDecorator> _decoratorDictionary = new Dictionary<ICalcModelAdaptor, ICalcModelAdaptorDecorator>();

		protected override IFormattingEngine CreateFormattingEngine()
		{
			// The engine is built once per manager, and later calls return the same instance with
			// the same rules.
			if (_formattingEngine != null)
				return _formattingEngine;
			_formattingEngine = new FormattingEngine();
			_formattingEngine.DefineRule("Error",
				"[E?[#Value!?\"#VALUE!\",#Div/0!?\"#DIV/0!\",#Ref!?\"#REF!\",#Name!?\"#NAME?\",#Num!?\"#NUM!\",#N/A?\"#N/A\"]]");
			_formattingEngine.DefineRule("Number", "[N?'0']");
			_formattingEngine.DefineRule("Date", "[D?'MMM dd, yyyy']");
			// The Default rule names the Number, Date and Error rules defined above it.
			_formattingEngine.DefineRule("Default", "[Number?_,Date?_,Error?_,_?_]");
			return _formattingEngine;
		}

		protected override IValidationEngine CreateValidationEngine(IIfFormViewModel owner)
		{
			// Cached after the first call, so the rule provider of the first owner passed in is
			// the one every later owner gets.
			if (_validationEngine != null)
				return _validationEngine;
			_validationEngine = ValidationEngine.CreateDefaultRuleBasedEngine(owner.FormsetView.ValidationRuleProvider);
			return _validationEngine;
		}

		protected override IValidationConfirmation GetValidationConfirmation()
		{
			return new IntelliformsValidationConfirmation();
		}

		protected override ISimpleSheetViewModel BuildViewWithAdaptor(IIfFormViewModel parentViewModel, ISheetViewInfo viewInfo, INavigableByUniformId viewContext,
			ISheetPresentation presentation, ICalcModelAdaptor adaptor, ISheetViewModelServices services)
		{
			var sheetViewModel =
				new IfSheetViewModel(parentViewModel, viewInfo, viewContext, presentation, adaptor, services, ControlTemplateFactory);
			// Each sheet gets its own colour rule, bound to that sheet and carrying the
			// FormulaOneUnlock flag.
			sheetViewModel.CellColorRule = new IntelliformsCellColorRule(sheetViewModel) { UnlockAllOverridableCells = _unlockAllOverridables };
			// The edit control (RichEditViewModel) publishes its messages through the sheet's.
			sheetViewModel.EventAggregator = EventAggregator;

			return sheetViewModel;
		}

		/// <summary>
		/// Parses a new DataTemplate on each call, holding an IfSheetControl whose data context
		/// binds to SheetControlViewModel. The three namespace mappings let the parser resolve the
		/// default, x and rt prefixes used in the markup.
		/// </summary>
		static object ControlTemplateFactory()
		{
			var stream = new MemoryStream(Encoding.ASCII.GetBytes(@"<DataTemplate><rt:IfSheetControl DataContext=""{Binding SheetControlViewModel}""/></DataTemplate>"));
			var parserContext = new ParserContext();
			parserContext.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
			parserContext.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
			parserContext.XmlnsDictionary.Add("rt", "urn:lorrero.com:ui-forms");
			return (DataTemplate)XamlReader.Load(stream, parserContext);
		}

		protected override ICalcModelAdaptor GetCalcModelAdaptor(INavigableByUniformId viewContext)
		{
			var adaptor = base.GetCalcModelAdaptor(viewContext);
			ICalcModelAdaptorDecorator clearErrorsAdaptor;

			// The first call for an adaptor creates and stores its decorator, and later calls
			// return the stored one. Keys are matched by the dictionary's default equality for the
			// adaptor type.
			if (!_decoratorDictionary.TryGetValue(adaptor, out clearErrorsAdaptor))
			{
				clearErrorsAdaptor = new ClearErrorsCalcModelAdaptorDecorator(EventAggregator, adaptor, Form);
				_decoratorDictionary.Add(adaptor, clearErrorsAdaptor);
			}
			return clearErrorsAdaptor;
		}

		protected override void Dispose(bool disposing)
		{
			// A second call returns here without touching the adaptors or calling the base again.
			if (_disposed) return;
			if (disposing)
			{
				// Both the base adaptor and its decorator are disposed, and the map is then
				// emptied so no entry survives disposal.
				foreach (var pair in _decoratorDictionary)
				{
					pair.Key.Dispose();
					pair.Value.Dispose();
				}
				_decoratorDictionary.Clear();
			}

			_disposed = true; // mark disposition complete
			base.Dispose(disposing);
		}
	}
}
