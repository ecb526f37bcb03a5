/*
 * Declares a fixed catalogue of metadata keys that runtime form code can use to tag values. Each
 * key is a static readonly MetadataKey made once during type initialization. It carries a name
 * string, an intrinsic CLR type and, for many keys, a PersistValue flag. Several per-item keys
 * come in pairs: a scalar key, typically bool, and an "InArray" key typed IEnumerable<Variant> for
 * values held per array item. Most names come from private constants, so the text a key is stored
 * under can differ from the field that exposes it.
 */
namespace Sollavo.Runtime.Structure.Forms.Client
{
	using System.Collections.Generic;
	using System.Diagnostics;
	using Sollavo.Core.Metadata;
	using Sollavo.Core.Values;

	public sealed class StandardRuntimeMetadata
	{
		/// <summary>
		/// Hides the name constant from debugger variable views so that only the key objects show.
		/// The constant keeps the stored name in one place next to its key.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string CustomUserDataName = "CustomUserData";
        
		/// <summary>
		/// Typed as a byte array and marked to persist, so the value is kept as opaque binary
		/// content rather than as a structured value.
		/// </summary>
		public static readonly MetadataKey CustomUserData = new MetadataKey { Name = CustomUserDataName, PersistValue = true, IntrinsicType = typeof(byte[]) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string NotesDataName = "NotesData";

		public static readonly MetadataKey NotesData = new MetadataKey { Name = NotesDataName, PersistValue = true, IntrinsicType = typeof(byte[]) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string NotesDataInArrayName = "NotesDataInArray";

		/// <summary>
		/// Array counterpart of NotesData. Instead of one byte array, it holds a sequence of
		/// Variant values, one for each array item.
		/// </summary>
		public static readonly MetadataKey NotesDataInArray = new MetadataKey { Name = NotesDataInArrayName, PersistValue = true, IntrinsicType = typeof(IEnumerable<Variant>) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string UserListDataName = "UserListData";

		public static readonly MetadataKey UserListData = new MetadataKey { Name = UserListDataName, PersistValue = true, IntrinsicType = typeof(byte[]) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string UserListCanPrintName = "UserListCanPrint";

		public static readonly MetadataKey UserListCanPrint = new MetadataKey { Name = UserListCanPrintName, PersistValue = true, IntrinsicType = typeof(bool) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string UserListTypeName = "UserListType";

		/// <summary>
		/// An int-typed persisted key that sits alongside the byte-array data and bool print flag
		/// for the same user list.
		/// </summary>
		public static readonly MetadataKey UserListType = new MetadataKey { Name = UserListTypeName, PersistValue = true, IntrinsicType = typeof(int) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string UserListDataInArrayName = "UserListDataInArray";

		public static readonly MetadataKey UserListDataInArray = new MetadataKey { Name = UserListDataInArrayName, PersistValue = true, IntrinsicType = typeof(IEnumerable<Variant>) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string UserListCanPrintInArrayName = "UserListCanPrintInArray";

		/// <summary>
		/// Like the other InArray keys, this one is typed IEnumerable&lt;Variant&gt; even though
		/// its scalar twin UserListCanPrint is bool. Callers store a sequence here, not a single
		/// flag.
		/// </summary>
		public static readonly MetadataKey UserListCanPrintInArray = new MetadataKey { Name = UserListCanPrintInArrayName, PersistValue = true, IntrinsicType = typeof(IEnumerable<Variant>) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string UserListTypeInArrayName = "UserListTypeInArray";

		public static readonly MetadataKey UserListTypeInArray = new MetadataKey { Name = UserListTypeInArrayName, PersistValue = true, IntrinsicType = typeof(IEnumerable<Variant>) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string ValueFormatName = "ValueFormat";

		/// <summary>
		/// No PersistValue is given from here through DormantCalc, so these keys take whatever
		/// default MetadataKey applies.
		/// </summary>
		public static readonly MetadataKey ValueFormat = new MetadataKey { Name = ValueFormatName, IntrinsicType = typeof(string) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string MaxLengthName = "MaxLength";

		/// <summary>
		/// Typed as string, not as a number, so a length limit is held as text.
		/// </summary>
		public static readonly MetadataKey MaxLength = new MetadataKey { Name = MaxLengthName, IntrinsicType = typeof(string) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string FilterCharsName = "FilterChars";

		public static readonly MetadataKey FilterChars = new MetadataKey { Name = FilterCharsName, IntrinsicType = typeof(string) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string InputValidatorName = "InputValidator";

		public static readonly MetadataKey InputValidator = new MetadataKey { Name = InputValidatorName, IntrinsicType = typeof(string) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string PartialInputValidatorName = "PartialInputValidator";

		public static readonly MetadataKey PartialInputValidator = new MetadataKey { Name = PartialInputValidatorName, IntrinsicType = typeof(string) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string UrlName = "Url";

		public static readonly MetadataKey Url = new MetadataKey { Name = UrlName, IntrinsicType = typeof(string) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string LockedName = "Locked";

		/// <summary>
		/// Distinct from IsLocked further down. "Locked" and "IsLocked" are separate names, and
		/// only IsLocked sets PersistValue to true.
		/// </summary>
		public static readonly MetadataKey Locked = new MetadataKey { Name = LockedName, IntrinsicType = typeof(bool) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string ModifiedName = "Modified";

		public static readonly MetadataKey Modified = new MetadataKey { Name = ModifiedName, IntrinsicType = typeof(bool) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string DuplicatableName = "Duplicatable";

		public static readonly MetadataKey Duplicatable = new MetadataKey { Name = DuplicatableName, IntrinsicType = typeof(bool) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string OtherNamesName = "OtherNames";

		public static readonly MetadataKey OtherNames = new MetadataKey { Name = OtherNamesName, IntrinsicType = typeof(string) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string DormantCalcName = "DormantCalc";

		public static readonly MetadataKey DormantCalc = new MetadataKey { Name = DormantCalcName, IntrinsicType = typeof(int) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string UserCommentName = "UserComment";

		/// <summary>
		/// The trailing comma inside the initializer is legal C# and has no effect.
		/// </summary>
		public static readonly MetadataKey UserComment = new MetadataKey { Name = UserCommentName, IntrinsicType = typeof(string), PersistValue = true, };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string ResearchLinkName = "ResearchLink";

		public static readonly MetadataKey ResearchLink = new MetadataKey { Name = ResearchLinkName, IntrinsicType = typeof(string), PersistValue = true, };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string IsHiddenName = "IsHidden";

		/// <summary>
		/// PersistValue is set to false explicitly here, unlike the keys above that leave it unset.
		/// </summary>
		public static readonly MetadataKey IsHidden = new MetadataKey { Name = IsHiddenName, IntrinsicType = typeof(bool), PersistValue = false };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string IsCustomizedName = "IsCustomized";

		public static readonly MetadataKey IsCustomized = new MetadataKey { Name = IsCustomizedName, IntrinsicType = typeof(bool), PersistValue = true };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string CustomizedItemsInArrayName = "CustomizedItemsInArray";

		public static readonly MetadataKey CustomizedItemsInArray = new MetadataKey { Name = CustomizedItemsInArrayName, IntrinsicType = typeof(IEnumerable<Variant>), PersistValue = true };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string IsScratchPadCellName = "IsScratchPadCell";

		/// <summary>
		/// The field is named IsScratchCell, but the key's stored name is "IsScratchPadCell". Any
		/// lookup by string must use the longer name.
		/// </summary>
		public static readonly MetadataKey IsScratchCell = new MetadataKey { Name = IsScratchPadCellName, PersistValue = true, IntrinsicType = typeof(bool) };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string IsInvalidName = "IsInvalid";

		public static readonly MetadataKey IsInvalid = new MetadataKey { Name = IsInvalidName, IntrinsicType = typeof(bool), PersistValue = true };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string InvalidItemsInArrayName = "InvalidItemsInArray";

		public static readonly MetadataKey InvalidItemsInArray = new MetadataKey { Name = InvalidItemsInArrayName, IntrinsicType = typeof(IEnumerable<Variant>), PersistValue = true };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string EstimatedName = "Estimated";

		public static readonly MetadataKey Estimated = new MetadataKey { Name = EstimatedName, IntrinsicType = typeof(bool), PersistValue = true };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string EstimatedItemsInArrayName = "EstimatedItemsInArray";

		public static readonly MetadataKey EstimatedItemsInArray = new MetadataKey { Name = EstimatedItemsInArrayName, IntrinsicType = typeof(IEnumerable<Variant>), PersistValue = true };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string OverriddenItemsInArrayName = "OverriddenItemsInArray";
        
		/// <summary>
		/// Unlike most InArray keys, this one has no scalar partner in this class.
		/// </summary>
		public static readonly MetadataKey OverriddenItemsInArray = new MetadataKey { Name = OverriddenItemsInArrayName, IntrinsicType = typeof(IEnumerable<Variant>), PersistValue = true };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string RequiredName = "Required";

		/// <summary>
		/// Required, HasCalculation, AlwaysSaveCalcs, ForceInput and SuppressBunny are all bool
		/// keys with persistence switched off explicitly.
		/// </summary>
		public static readonly MetadataKey Required = new MetadataKey { Name = RequiredName, IntrinsicType = typeof(bool), PersistValue = false };
		/// <summary>
		/// This constant and most of the name constants after it carry no DebuggerBrowsable
		/// attribute, so they do show in debugger views. Only HardCodedZeroInArrayName and
		/// NicknameName hide themselves again.
		/// </summary>
		const string HasCalculationName = "HasCalculation";

		public static readonly MetadataKey HasCalculation = new MetadataKey { Name = HasCalculationName, IntrinsicType = typeof(bool), PersistValue = false };
		/// <summary>
		/// The name is written inline with no constant, so the field and its stored name are
		/// declared in a single place.
		/// </summary>
		public static readonly MetadataKey AlwaysSaveCalcs = new MetadataKey { Name = "AlwaysSaveCalcs", IntrinsicType = typeof(bool), PersistValue = false };
		const string ForceInputName = "ForceInput";

		public static readonly MetadataKey ForceInput = new MetadataKey { Name = ForceInputName, IntrinsicType = typeof(bool), PersistValue = false };
		const string NotOverridableName = "NotOverridable";

		public static readonly MetadataKey NotOverridable = new MetadataKey { Name = NotOverridableName, IntrinsicType = typeof(bool), PersistValue = true };
		const string EnteredValueName = "EnteredValue";

		/// <summary>
		/// EnteredValue and OverriddenValue persist, while CalculatedValue between them sets no
		/// PersistValue and so uses the default.
		/// </summary>
		public static readonly MetadataKey EnteredValue = new MetadataKey { Name = EnteredValueName, IntrinsicType = typeof(bool), PersistValue = true };
		const string CalculatedValueName = "CalculatedValue";

		public static readonly MetadataKey CalculatedValue = new MetadataKey { Name = CalculatedValueName, IntrinsicType = typeof(bool) };
		const string OverriddenValueName = "OverriddenValue";

		public static readonly MetadataKey OverriddenValue = new MetadataKey { Name = OverriddenValueName, IntrinsicType = typeof(bool), PersistValue = true };
		const string IsLockedName = "IsLocked";

		/// <summary>
		/// Persisted, in contrast to the "Locked" key declared earlier, which has no flag.
		/// </summary>
		public static readonly MetadataKey IsLocked = new MetadataKey { Name = IsLockedName, IntrinsicType = typeof(bool), PersistValue = true };
		const string SuppressBunnyName = "SuppressBunny";

		public static readonly MetadataKey SuppressBunny = new MetadataKey { Name = SuppressBunnyName, IntrinsicType = typeof(bool), PersistValue = false };
		const string CellCustomFormulaName = "CellCustomFormula";

		public static readonly MetadataKey CellCustomFormula = new MetadataKey { Name = CellCustomFormulaName, PersistValue = true, IntrinsicType = typeof(string) };

		/// <summary>
		/// Like AlwaysSaveCalcs, the name is an inline literal with no constant, and it is
		/// persisted as a string alongside CellCustomFormula.
		/// </summary>
		public static readonly MetadataKey CellOriginalFormula = new MetadataKey { Name = "CellOriginalFormula", PersistValue = true, IntrinsicType = typeof(string) };
		const string UserLinkName = "UserLink";

		public static readonly MetadataKey UserLink = new MetadataKey { Name = UserLinkName, IntrinsicType = typeof(string), PersistValue = true, };
		const string UserLinkCellNamesName = "UserLinkCellNames";

		/// <summary>
		/// The list of cell names is held as a sequence of Variant values, not as one delimited
		/// string.
		/// </summary>
		public static readonly MetadataKey UserLinkCellNames = new MetadataKey { Name = UserLinkCellNamesName, IntrinsicType = typeof(IEnumerable<Variant>), PersistValue = true, };
		const string OptionBoxOverrideName = "OptionBoxOverride";

		public static readonly MetadataKey OptionBoxOverride = new MetadataKey { Name = OptionBoxOverrideName, IntrinsicType = typeof(string), PersistValue = true, };
		/// <summary>
		/// The constant is called HardCodedZeroName, but its value and the field both use
		/// "IsHardCodedZero". The constant's name is not the stored name.
		/// </summary>
		const string HardCodedZeroName = "IsHardCodedZero";

		public static readonly MetadataKey IsHardCodedZero = new MetadataKey { Name = HardCodedZeroName, IntrinsicType = typeof(bool), PersistValue = true };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string HardCodedZeroInArrayName = "HardCodedZeroItemsInArray";

		/// <summary>
		/// The stored name comes from HardCodedZeroInArrayName and is "HardCodedZeroItemsInArray",
		/// which follows the ItemsInArray pattern used by the other array keys.
		/// </summary>
		public static readonly MetadataKey HardCodedZeroItemsInArray = new MetadataKey { Name = HardCodedZeroInArrayName, IntrinsicType = typeof(IEnumerable<Variant>), PersistValue = true };
		const string JumpTosName = "JumpTos";

		/// <summary>
		/// Typed bool and persisted, even though the name is plural. JumptoCandidate below holds
		/// the related text as a string.
		/// </summary>
		public static readonly MetadataKey JumpTos = new MetadataKey { Name = JumpTosName, IntrinsicType = typeof(bool), PersistValue = true, };
		const string JumptoCandidateName = "JumptoCandidate";

		public static readonly MetadataKey JumptoCandidate = new MetadataKey { Name = JumptoCandidateName, IntrinsicType = typeof(string), PersistValue = true, };
		const string ReflectSourceName = "ReflectSource";

		public static readonly MetadataKey ReflectSource = new MetadataKey { Name = ReflectSourceName, IntrinsicType = typeof(string), PersistValue = true, };
		const string OverrideRowColSizeName = "OverrideRowColSize";

		/// <summary>
		/// The only double-typed key in this class, so sizes can carry fractional values.
		/// </summary>
		public static readonly MetadataKey OverrideRowColSize = new MetadataKey { Name = OverrideRowColSizeName, IntrinsicType = typeof(double), PersistValue = true, };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		const string NicknameName = "Nickname";

		/// <summary>
		/// Its constant is one of the few near the end that stays hidden from the debugger.
		/// </summary>
		public static readonly MetadataKey Nickname = new MetadataKey { Name = NicknameName, IntrinsicType = typeof(string), PersistValue = true, };
		const string ReleaseDateName = "ReleaseDate";

		/// <summary>
		/// ReleaseDate and ConversionDate are the only keys typed System.DateTime, and both
		/// persist.
		/// </summary>
		public static readonly MetadataKey ReleaseDate = new MetadataKey { Name = ReleaseDateName, IntrinsicType = typeof(System.DateTime), PersistValue = true, };
		const string ReleaseNotesName = "ReleaseNotes";

		public static readonly MetadataKey ReleaseNotes = new MetadataKey { Name = ReleaseNotesName, IntrinsicType = typeof(string), PersistValue = true, };
		const string ConversionDateName = "ConversionDate";

		public static readonly MetadataKey ConversionDate = new MetadataKey { Name = ConversionDateName, IntrinsicType = typeof(System.DateTime), PersistValue = true, };
		const string ConversionMachineName = "ConversionMachine";

		public static readonly MetadataKey ConversionMachine = new MetadataKey { Name = ConversionMachineName, IntrinsicType = typeof(string), PersistValue = true, };
		const string ConversionUserName = "ConversionUser";

		public static readonly MetadataKey ConversionUser = new MetadataKey { Name = ConversionUserName, IntrinsicType = typeof(string), PersistValue = true, };
		const string ConverterVersionName = "ConverterVersion";

		/// <summary>
		/// Stored as an int, not a string, so a converter version compares as a number. All of the
		/// conversion keys in this group persist.
		/// </summary>
		public static readonly MetadataKey ConverterVersion = new MetadataKey { Name = ConverterVersionName, IntrinsicType = typeof(int), PersistValue = true, };
	}
}
