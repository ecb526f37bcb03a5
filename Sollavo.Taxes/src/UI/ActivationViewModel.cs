/*
 * Collects activation codes entered in four five-character parts, checks each complete code
 * against the product table and the client ID of earlier codes, and keeps the accepted products
 * for display and saving. Initialize loads previously installed programs from preferences into
 * _productCodeList and AcceptedCodes. ValidateCode then adds to both lists, sets ErrorMessage on
 * each rejection and sets a flag that enables ActivateCodes. ActivateCodes writes the client ID
 * and seed list back to preferences and raises CloseDialog. Initialize must run before any other
 * member, because it creates AcceptedCodes and the activate command.
 */
using Sollavo.Core.Authorization;
using Sollavo.Core.Model;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.Taxes.Messages;
using Prism.Commands;
using Sollavo.Core;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace Sollavo.Taxes.UI
{
    public class ActivationViewModel : ViewModelBase
    {
        #region const error names
        private const string InvalidCodeErrorMessage = "An invalid activation code was entered. \nPlease check your code and re-enter.";
        private const string ClientIdMismatchErrorMessage = "The client ID for this code does not match \nthe client ID of previously entered code(s).";
        private const string CodeAlreadyEnteredErrorMessage = "The activation code has already been entered.";
        #endregion

        #region protected fields
        protected PreferenceRepository _preferences;
        protected ProductCodeLookup _productCodeLookup;
        protected IEventAggregator _eventAggregator;
        protected IStatesAuthorizer _statesAuthorizer;
        #endregion

        #region private fields
        /// <summary>
        /// Seeds of all accepted products, in the form that is saved to preferences; the duplicate
        /// check reads this list.
        /// </summary>
        private List<Variant> _productCodeList;
        /// <summary>
        /// True only after a code has been accepted since the last Initialize. Products loaded from
        /// preferences do not set it, so they alone cannot enable saving.
        /// </summary>
        private bool _codeActivated;
        /// <summary>
        /// Customer number that later codes are compared against. It comes from preferences or from
        /// the first accepted code, and it is emptied when demo codes are replaced.
        /// </summary>
        protected string _clientId;
        private string _part1Code;
        private string _part2Code;
        private string _part3Code;
        private string _part4Code;
        private string _errorMessage;
        private MessageSeverity _codeMessageSeverity;
        #endregion

        #region events
        /// <summary>
        /// Public delegate fields; the dialog subscribes with += and detaches when it closes.
        /// </summary>
        public EventHandler<EventArgs> ActivationCodeAccepted;
        public EventHandler<EventArgs> CloseDialog;
        #endregion

        #region ctor
        public ActivationViewModel(PreferenceRepository preferences, ProductCodeLookup productCodeLookup, IEventAggregator eventAggregator, IStatesAuthorizer statesAuthorizer)
        {
            _preferences = preferences;
            _productCodeLookup = productCodeLookup;
            _eventAggregator = eventAggregator;
            _statesAuthorizer = statesAuthorizer;
        }
        #endregion

        #region public members
        public virtual void Initialize()
        {
            _codeActivated = false;
            // The stored client ID is read only when present, so a fresh install leaves _clientId
            // unset until a first accepted code supplies one.
            if (!_preferences.Metadata[AuthorizationPreferences.ClientId].IsEmpty)
            {
                _clientId = _preferences.Metadata[AuthorizationPreferences.ClientId].AsString;
            }
            _productCodeList = new List<Variant>();

            AcceptedCodes = new ObservableCollection<ActivationItemViewModel>();
            // Subscribed before any items are added, so the payroll properties are refreshed for
            // loaded products too.
            AcceptedCodes.CollectionChanged += AcceptedCodesCollectionChanged;

            ActivateCodesCommand = new DelegateCommand<object>(_ => ActivateCodes(), _ => CanActivateCodes());

            if (_preferences.Metadata[AuthorizationPreferences.InstalledPrograms].IsEmpty)
                return;

            // Each stored program code is looked up, and codes the lookup does not recognise are
            // dropped. No group, demo or client checks apply on this path.
            var previouslyActivatedProducts = _preferences.Metadata[AuthorizationPreferences.InstalledPrograms]
                .AsValueList.ToList().Select(programCode => _productCodeLookup.CodeLookup(programCode.AsString))
                 .Where(productEntry => productEntry != null);

            foreach (var productEntry in previouslyActivatedProducts)
            {
                _productCodeList.Add(productEntry.Seed);
                AddValidProductEntryToAcceptedCodes(productEntry);
            }
        }

        /// <summary>
        /// Each part setter also raises CodeComplete and IsValid, which are computed from the four
        /// parts.
        /// </summary>
        public string Part1ActivationCode
        {
            get { return _part1Code; }
            set
            {
                _part1Code = value;
                OnPropertyChanged("Part1ActivationCode");
                OnPropertyChanged("CodeComplete");
                OnPropertyChanged("IsValid");
            }
        }
        public string Part2ActivationCode
        {
            get { return _part2Code; }
            set
            {
                _part2Code = value;
                OnPropertyChanged("Part2ActivationCode");
                OnPropertyChanged("CodeComplete");
                OnPropertyChanged("IsValid");
            }
        }
        public string Part3ActivationCode
        {
            get { return _part3Code; }
            set
            {
                _part3Code = value;
                OnPropertyChanged("Part3ActivationCode");
                OnPropertyChanged("CodeComplete");
                OnPropertyChanged("IsValid");
            }
        }
        public string Part4ActivationCode
        {
            get { return _part4Code; }
            set
            {
                _part4Code = value;
                OnPropertyChanged("Part4ActivationCode");
                OnPropertyChanged("CodeComplete");
                OnPropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Joins the parts with dashes, so "11111", "22222", "33333", "44444" gives
        /// "11111-22222-33333-44444", the string that CodeReverse decodes.
        /// </summary>
        private string ActivationCode
        {
            get
            {
                var builder = new StringBuilder();
                builder.Append(Part1ActivationCode);
                builder.Append("-");
                builder.Append(Part2ActivationCode);
                builder.Append("-");
                builder.Append(Part3ActivationCode);
                builder.Append("-");
                builder.Append(Part4ActivationCode);
                return builder.ToString();
            }
        }
        public bool HasErrorMessage
        {
            get { return !ErrorMessage.IsNullOrEmpty(); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            // Setting the message also refreshes HasErrorMessage and IsValid, which are derived
            // from it.
            protected set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
                OnPropertyChanged("HasErrorMessage");
                OnPropertyChanged("IsValid");
            }
        }

        public MessageSeverity CodeMessageSeverity
        {
            get { return _codeMessageSeverity; }
            protected set
            {
                _codeMessageSeverity = value;
                OnPropertyChanged("CodeMessageSeverity");
            }
        }

        public bool ShowPayrollNotification
        {
            // True when any accepted seed is in the group table.
            get { return AcceptedCodes.Any(x => !string.IsNullOrEmpty(ActivationCodeHelper.GetActivationGroup(x.Seed))); }
        }

        public string PayRollMessage
        {
            get
            {
                var allGroups = AcceptedCodes.Select(x => ActivationCodeHelper.GetActivationGroup(x.Seed)).ToList();

                // Groups are checked in a fixed order and the first match wins. For example,
                // accepted seeds "430062" (UserScenario2) and "430200" (UserScenario1) yield the
                // UserScenario1 text. Seeds with no group add empty strings that match none of the
                // checks.
                if (allGroups.Any(x => x.Equals("UserScenario1")))
                {
                    return "Payroll forms are included in your package via a separate install.";
                }

                if (allGroups.Any(x => x.Equals("UserScenario2")))
                {
                    return "Payroll forms are available through a Pay-per-Return System (PRS) via a separate install.";
                }

                if (allGroups.Any(x => x.Equals("UserScenario3")))
                {
                    return "W2/1099 and Payroll Compliance are available  via a separate install.";
                }

                return "";
            }
        }

        public bool CodeComplete
        {
            get
            {
                // Each part must be non-null and exactly five characters long.
                return Part1ActivationCode != null && Part1ActivationCode.Length == 5 &&
                       Part2ActivationCode != null && Part2ActivationCode.Length == 5 &&
                       Part3ActivationCode != null && Part3ActivationCode.Length == 5 &&
                       Part4ActivationCode != null && Part4ActivationCode.Length == 5;
            }
        }

        public bool IsValid
        {
            get { return CodeComplete && !HasErrorMessage; }
        }
        public DelegateCommand<object> ActivateCodesCommand { get; private set; }
        public bool CanActivateCodes()
        {
            // Returns only the flag set by a successful ValidateCode; it does not recheck the
            // current parts.
            return _codeActivated;
        }
        public virtual void ActivateCodes()
        {
            // Writes the client ID and the whole seed list, including products loaded at
            // Initialize, then saves and asks the dialog to close.
            _preferences.Metadata[AuthorizationPreferences.ClientId] = _clientId;
            _preferences.Metadata[AuthorizationPreferences.InstalledPrograms] = Variant.Create(_productCodeList);
            _preferences.Save();
            InvokeCloseDialog();
        }
        void RemoveDemoCode()
        {
            // Drops every earlier product and the client ID, so the caller's next step adopts the
            // new code's customer number.
            _productCodeList.Clear();
            AcceptedCodes.Clear();
            OnPropertyChanged("AcceptedCodes");
            _clientId = string.Empty;
        }

        /// <summary>
        /// Hook called when the first accepted code fixes the client ID; the base does nothing.
        /// </summary>
        protected virtual void AfterFirstActivation(ProductCode productCode)
        {
            //For overriding
        }
        public bool ValidateCode(string code)
        {
            // Checks run in order and stop at the first failure: decode, duplicate, table lookup,
            // UserScenario3 group, demo mixing, then client match. A rejected code leaves the
            // product list and client ID as they were, because the state changes happen only on
            // paths that then succeed.
            var productCode = new ProductCode();
            if (productCode.CodeReverse(code) && !string.IsNullOrEmpty(productCode.Seed))
            {
                // IsDuplicatedProductCode sets its own message, so none is set here.
                if (IsDuplicatedProductCode(productCode))
                    return false;

                var productEntry = _productCodeLookup.CodeLookup(productCode.Seed);
                if (productEntry == null)
                {
                    ErrorMessage = InvalidCodeErrorMessage;
                    CodeMessageSeverity = MessageSeverity.Error;
                    return false;
                }

                var groupName = ActivationCodeHelper.GetActivationGroup(productEntry.Seed);
                // Codes whose seed is in UserScenario3 are refused with the generic invalid
                // message, so such products can reach AcceptedCodes only through Initialize.
                if (groupName.Equals("UserScenario3"))
                {
                    ErrorMessage = InvalidCodeErrorMessage;
                    CodeMessageSeverity = MessageSeverity.Error;
                    return false;
                }

                // A demo code cannot join a list that already holds another client's products. For
                // example, with CustNum "009990000", one real product in the list and a real
                // _clientId, the code is refused.
                if (ActivationCodeHelper.IsDemoClient(productCode.CustNum) && !ActivationCodeHelper.IsDemoClient(_clientId) && _productCodeList.Any())
                {
                    ErrorMessage = InvalidCodeErrorMessage;
                    CodeMessageSeverity = MessageSeverity.Error;
                    return false;
                }

                // When the current client is the demo one and the new product is standalone, the
                // demo entries are cleared and _clientId is emptied, so the next step adopts the
                // new customer number.
                if (ActivationCodeHelper.IsDemoClient(_clientId) && productEntry.IsStandalone)
                    RemoveDemoCode();

                if (string.IsNullOrEmpty(_clientId))
                {
                    _clientId = productCode.CustNum;
                    AfterFirstActivation(productCode);
                }

                // Skipped while the client is the demo one, so a non-standalone code with another
                // customer number is then accepted under the demo client ID.
                if (!ActivationCodeHelper.IsDemoClient(_clientId) && productCode.CustNum != _clientId)
                {
                    ErrorMessage = ClientIdMismatchErrorMessage;
                    CodeMessageSeverity = MessageSeverity.Error;
                    return false;
                }

                // Clearing the parts makes CodeComplete false before the accepted event returns
                // focus to the first box.
                Part1ActivationCode = String.Empty;
                Part2ActivationCode = String.Empty;
                Part3ActivationCode = String.Empty;
                Part4ActivationCode = String.Empty;

                // The item is built after _clientId is settled, because
                // CreateActivationItemViewModel adds the "Evaluation " prefix according to that
                // value.
                AddValidProductEntryToAcceptedCodes(productEntry);
                _productCodeList.Add(productCode.Seed);

                _codeActivated = true;
                // Lets bound controls see the command as enabled now that a code has been
                // accepted.
                ActivateCodesCommand.RaiseCanExecuteChanged();
                InvokeActivationCodeAccepted();
                return true;
            }
            ErrorMessage = InvalidCodeErrorMessage;
            CodeMessageSeverity = MessageSeverity.Error;
            return false;
        }

        public ObservableCollection<ActivationItemViewModel> AcceptedCodes { get; private set; }

        void AcceptedCodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("ShowPayrollNotification");
            OnPropertyChanged("PayRollMessage");
        }

        public ObservableCollection<string> ProductCodeList { get; private set; }

        public bool IsValidCode()
        {
            if (!CodeComplete)
                return false;

            var productCode = new ProductCode();
            var validCode = productCode.CodeReverse(ActivationCode);
            // Unlike ValidateCode, this requires the decoded customer number to equal _clientId.
            // It only sets messages and never touches the lists or the client ID.
            var validClientId = productCode.CustNum == _clientId;
            if (validCode && validClientId && !string.IsNullOrEmpty(productCode.Seed))
            {
                var productEntry = _productCodeLookup.CodeLookup(productCode.Seed);
                if (productEntry != null)
                {
                    ErrorMessage = string.Empty;
                    return true;
                }
            }

            // Any decodable code that fails, whether on customer number, empty seed or table
            // lookup, gets the client mismatch message.
            if (!validCode)
            {
                ErrorMessage = InvalidCodeErrorMessage;
            }
            else
            {
                ErrorMessage = ClientIdMismatchErrorMessage;
            }
            CodeMessageSeverity = MessageSeverity.Error;
            return false;
        }

        /// <summary>
        /// Returns true whenever all parts are complete, whatever ValidateCode decides, so the
        /// dialog's focus logic stops once a full code has been processed.
        /// </summary>
        public bool CheckForCompletedCode()
        {
            if (!CodeComplete)
            {
                // While the code is incomplete, an old error is cleared as the user edits, unless
                // a subclass keeps it by overriding ShouldClearError.
                if (ShouldClearError()) ErrorMessage = string.Empty;
                return false;
            }

            ValidateCode(ActivationCode);
            return true;
        }

        public virtual bool ShouldClearError()
        {
            return true;
        }

        protected void InvokeActivationCodeAccepted()
        {
            // Copied to a local before the null check, so the delegate that was checked is the one
            // invoked.
            var handler = ActivationCodeAccepted;
            if (handler != null)
                // ReSharper disable once EmptyEventArgsParameter
                handler(this, new EventArgs());
        }
        protected void InvokeCloseDialog()
        {
            var handler = CloseDialog;
            if (handler != null)
                // ReSharper disable once EmptyEventArgsParameter
                handler(this, new EventArgs());
        }
        #endregion

        #region commands
        private DelegateCommand<object> _selectStatesCommand;
        public DelegateCommand<object> SelectStatesCommand
        {
            get
            {
                // Created on first access and reused after that.
                return _selectStatesCommand ??
                       (_selectStatesCommand = new DelegateCommand<object>(SelectStates));
            }
        }
        void SelectStates(object obj)
        {
            // Publishes the largest NumberOfStates among accepted items, together with the
            // description of the first item that has it. AcceptedCodes must not be empty, since
            // Max throws on an empty sequence.
            _eventAggregator.GetEvent<ShowSelectStatesDialogEvent>().Publish(new ShowSelectStatesEventArgs()
            {
                MaxNumberOfStates = AcceptedCodes.Max(k => k.NumberOfStates),ProductName = AcceptedCodes.First(c => c.NumberOfStates==AcceptedCodes.Max(k => k.NumberOfStates)).ProgramDescription
            });
        }
        #endregion
        protected virtual ActivationItemViewModel CreateActivationItemViewModel(ProductTableEntry productEntry)
        {
            // Read when each item is built, so items added while the client is the demo one keep
            // the "Evaluation " prefix. The states link shows only when the authorizer allows at
            // least one state.
            var areDemoCodes = ActivationCodeHelper.IsDemoClient(_clientId);
            return new ActivationItemViewModel
            {
                ProgramDescription = $"{(areDemoCodes ? "Evaluation " : string.Empty)}{productEntry.ProgramDescription}",
                ProgramCode = productEntry.ProgramCode,
                ShowSelectStatesLink = _statesAuthorizer.GetMaximumNumberOfStatesToActivate(productEntry) > 0,
                NumberOfStates = _statesAuthorizer.GetMaximumNumberOfStatesToActivate(productEntry),
                Seed = productEntry.Seed
            };
        }
        protected virtual void AddValidProductEntryToAcceptedCodes(ProductTableEntry productEntry)
        {
            // Each successful add clears ErrorMessage, including the adds made during Initialize.
            ErrorMessage = string.Empty;
            AcceptedCodes.Add(CreateActivationItemViewModel(productEntry));
        }

        protected virtual bool IsDuplicatedProductCode(ProductCode productCode)
        {
            // A code counts as a duplicate only when it has the same customer number and a seed
            // already in the list. The same seed under a different customer number falls through
            // to the later checks.
            if (_clientId == productCode.CustNum && _productCodeList.Any(enteredCode => enteredCode.AsString == productCode.Seed))
            {
                ErrorMessage = CodeAlreadyEnteredErrorMessage;
                CodeMessageSeverity = MessageSeverity.Error;
                return true;
            }
            return false;
        }

    }
}
