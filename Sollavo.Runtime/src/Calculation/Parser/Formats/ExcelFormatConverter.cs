/*
 * Converts a spreadsheet number-format string into a ParsedExcelValueFormat, including any extra
 * quoted validator directives. The result holds a format type, per-section formats, a value-format
 * expression and validation expressions. ToRuntimeFormat drives the flow: it splits adjacent
 * quoted validators, checks a static cache, and parses the text into an AST with
 * ExcelFormatParser. It then deletes quoted validators while HandleValidationText records their
 * effects, and rewrites the AST through the static AstPattern transforms in a fixed order.
 * DetermineBasicType and ConvertPreProcessed read the rewritten sections, then
 * BuildValueFormatExpression and BuildValidationExpressions fill in the expression strings.
 * Results are kept in a dictionary keyed by the normalised format text, so repeated calls with the
 * same text reuse the stored result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Ast.Transforms;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Core.Values;
using System.Text.RegularExpressions;

namespace Sollavo.Runtime.Calculation.Parser.Formats {
    /// <summary>
    /// All state is static: the patterns and regexes are built once, and the cache dictionary gains
    /// an entry for each distinct normalised format text whose result is cached.
    /// </summary>
    public static class ExcelFormatConverter {
        private const string BadFormat = "'\"BadFormat\"'";
        private static readonly AstPattern NormalOrSpecialStar;
        private static readonly AstPattern NormalOrSpecial;
        private static readonly AstPattern RemoveValidators;
        private static readonly AstPattern UpcaseMonths;
        private static readonly AstPattern RemoveRepeats;
        private static readonly AstPattern RemoveSpaces;
        private static readonly AstPattern FixupMinutes1;
        private static readonly AstPattern FixupMinutes2;
        private static readonly AstPattern CoalesceEscaped;
        private static readonly AstPattern CoalesceDateTime;
        private static readonly AstPattern CoalesceNumeric;
        private static readonly AstPattern CoalesceNormal;
        private static readonly AstPattern CoalesceEmpty;
        private static readonly AstPattern CoalesceGeneric;

        /// <summary>
        /// Used by CoalesceEscaped: prefixes the escaped constant with a backslash, so an escaped x
        /// becomes the text \x once the Escape node is turned into a Normal node.
        /// </summary>
        private static Variant EscapeConst( Variant arg ) {
            return "\\" + arg.AsString;
        }

        /// <summary>
        /// Keyed by the format text after null-to-empty and ReparseValidation, so inputs that
        /// normalise to the same text share an entry. Parse failures are stored too, with
        /// FormatType Invalid, which is how a later cache hit reports the error again.
        /// </summary>
        private static readonly IDictionary<string, ParsedExcelValueFormat> Cached = new Dictionary<string, ParsedExcelValueFormat>();
        private static readonly ExcelFormatParser FormatParser = new ExcelFormatParser();

        /// <summary>
        /// Returns result unchanged and adds it to Cached only when enableCaching is true.
        /// Dictionary.Add throws on an existing key; ToRuntimeFormat reaches this only after
        /// TryGetValue missed for the same key.
        /// </summary>
        private static ParsedExcelValueFormat CacheResult( bool enableCaching, string excelFormat, ParsedExcelValueFormat result ) {
            if( enableCaching ) {
                Cached.Add( excelFormat, result );
            }
            return result;
        }

        /// <summary>
        /// SSN and EIN patterns are unanchored, so they match anywhere inside a longer string; for
        /// example, 000-00-00000 also matches SSN_FORMAT.
        /// </summary>
        private static readonly Regex SSN_FORMAT = new Regex( @"000-00-0000", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex EIN_FORMAT = new Regex( @"00-0000000", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        /// <summary>
        /// Matches (000) with optional spaces, or 000- or "000 ", before 000-0000, or else 000 000
        /// 0000, each with optional trailing semicolons. It is unanchored, so the number pattern
        /// can sit anywhere in the format text.
        /// </summary>
        private static readonly Regex PHONE_NUMBER_FORMAT = new Regex( @"(\(000\)\s*|000[- ])000-0000;*|000 000 0000;*", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        /// <summary>
        /// Unanchored, so it also matches inside DispUpper and MakeUpper; because of this, a
        /// DispUpper validator also sets MakeUpper and ForceText in HandleValidationText.
        /// </summary>
        private static readonly Regex UPPER_FORMAT = new Regex( @"Upper", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex MAXLEN_FORMAT = new Regex( @"MaxLen(\d+)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex TEXT_FORMAT = new Regex( @"^Text", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex URL_FORMAT = new Regex( @"^URL(.*)$", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex OLD_DROP_TABLE_FORMAT = new Regex( @"^DropTable(\d+)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex NEW_DROP_TABLE_FORMAT = new Regex( @"^DropTable\((.*)\)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex NEW_DROP_TABLE_EX_FORMAT = new Regex( @"^DropTableEx\((.*)\)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex ARR_DROP_TABLE_FORMAT = new Regex( @"^ArrDropTable\((.*)\)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex ARR_DROP_TABLE_EX_FORMAT = new Regex( @"^ArrDropTableEx\((.*)\)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex ARR_DISTRIB_DROP_FORMAT = new Regex( @"^DistribDropTable\((.*)\)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex CASCADED_DROP_TABLE_FORMAT = new Regex( @"^CDT\((.*)\)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex CHECK_BOX_FORMAT = new Regex( @"^Box(\d*)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex ROUND_FORMAT = new Regex( @"Rnd(\d+)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex AUTO_FILL_FORMAT = new Regex( @"AutoFill(\d+)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        /// <summary>
        /// Group 1 is any single pad character and group 2 the width; for example, PadLeft05 gives
        /// pad char '0' and width 5, and PadLeft*12 gives '*' and 12.
        /// </summary>
        private static readonly Regex PAD_LEFT_FORMAT = new Regex( @"PadLeft(.)(\d+)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex PAD_RIGHT_FORMAT = new Regex( @"PadRight(.)(\d+)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex FILTER_FORMAT = new Regex( @"Filter(.*)$", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        /// <summary>
        /// Matches Val(...) or ValR(...): group 1 holds the optional R, which becomes the regex
        /// flag, and group 2 is the greedy argument text up to the last closing parenthesis.
        /// </summary>
        private static readonly Regex EFILE_FORMAT = new Regex( @"Val(R?)\((.*)\)", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex DISPLAY_UPPER_FORMAT = new Regex( @"DispUpper", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        private static readonly Regex MAKE_UPPER_FORMAT = new Regex( @"MakeUpper", RegexOptions.IgnoreCase, Constants.RegexTimeout );
        /// <summary>
        /// Gate for the control checks in HandleValidationText: the anchored drop-table and box
        /// patterns are tried only when one of these words occurs somewhere in the text, and every
        /// control keyword tried after the gate contains one of them.
        /// </summary>
        private static readonly Regex IS_CONTROL_FORMAT = new Regex( @"Box|DropTable|CDT", RegexOptions.IgnoreCase, Constants.RegexTimeout );

        /// <summary>
        /// Splits back-to-back quoted validators into separate semicolon-delimited entries. In each
        /// segment holding a doubled quote (other than a bare ""), a semicolon is inserted whenever
        /// a quote directly follows a closing quote. isOpen starts true and flips on every quote,
        /// so it is true right after a closing quote. Example: 0"Upper""MaxLen5" becomes
        /// 0"Upper";"MaxLen5".
        /// </summary>
        private static string ReparseValidation( string excelFormat ) {
            // With no doubled quote there is nothing to split, and the text, including an empty
            // one, is returned as it is.
            if( !excelFormat.Contains( "\"\"" ) ) {
                return excelFormat;
            }
            // The split ignores quotes, so a semicolon inside quoted text also separates segments
            // here; string.Join at the end puts the same separator back.
            var split = excelFormat.Split( new [] {';'} );
            var reparsed = new List<string>();
            foreach( var s in split ) {
                if( s.Contains( "\"\"" ) && !s.Equals( "\"\"" ) ) {
                    var isOpen = true;
                    var previousChar = false;
                    var builder = new System.Text.StringBuilder();
                    foreach( var c in s.ToCharArray() ) {
                        //quote char
                        var isQuote = c.Equals( '"' );

                        //add a semi-colon bc this is actually a new validator
                        if( isOpen & previousChar & isQuote ) {
                            builder.Append( ";" );
                        }

                        //append the character
                        builder.Append( c );

                        //toggle the open setting
                        if( isQuote ) {
                            isOpen = !isOpen;
                        }
                        previousChar = isQuote;
                    }
                    // Empty pieces from this split are dropped, while untouched segments in the
                    // else branch are added even when empty, so an empty section between two
                    // semicolons survives.
                    string[] split2 = builder.ToString().Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries );
                    reparsed.AddRange( split2 );
                } else {
                    reparsed.Add( s );
                }
            }
            return string.Join( ";", reparsed );
        }

        /// <summary>
        /// Converts one format string and reports failure through gotError. On a fresh conversion
        /// gotError is only ever set to true, but on a cache hit it is assigned from the stored
        /// FormatType, which can reset a true value passed in. The General, empty and parse-failure
        /// returns cache unconditionally, while the final return caches only when gotError is still
        /// false.
        /// </summary>
        public static ParsedExcelValueFormat ToRuntimeFormat( string excelFormat, ref bool gotError ) {
            ParsedExcelValueFormat result;

            // Null is treated as the empty format, which the checks below turn into the identity
            // expression _.
            excelFormat = excelFormat ?? string.Empty;
            excelFormat = ReparseValidation( excelFormat );

            // The lookup uses the normalised text; a hit returns the stored result without running
            // validators again, and gotError becomes true only for a stored Invalid result.
            if( Cached.TryGetValue( excelFormat, out result ) ) {
                gotError = result.FormatType == ExcelValueFormatType.Invalid;
                return result;
            }

            result = new ParsedExcelValueFormat();

            // General (any case) and @ need no parsing: the value is shown as is through _, and
            // FormatType is not touched.
            if( excelFormat.Equals( "General", StringComparison.OrdinalIgnoreCase ) || excelFormat.Equals( "@" ) ) {
                result.ValueFormatExpression = "_";
                return CacheResult( true, excelFormat, result );
            }
            if( string.IsNullOrEmpty( excelFormat ) ) {
                result.ValueFormatExpression = "_";
                return CacheResult( true, excelFormat, result );
            }

            IAstNode ast;
            // A parse failure is cached as an Invalid result, so later calls with the same text
            // fail through the cache-hit branch without parsing again.
            if( !FormatParser.Parse( excelFormat, out ast ) ) {
                result.FormatType = ExcelValueFormatType.Invalid;
                gotError = true;
                return CacheResult( true, excelFormat, result );
            }

            IAstNode preProcessedAst = ast;

            // Phone detection runs on the raw text before validators are handled. A specific
            // variant needs its exact prefix followed by ;; (000-000-0000;; gives PhoneDashes);
            // any other match, such as (000) 000-0000, gives Phone. A validator handled next can
            // still overwrite FormatType.
            if( PHONE_NUMBER_FORMAT.Match( excelFormat ).Success ) {
                if( excelFormat.StartsWithIgnoreCase( "000-000-0000;;" ) ) {
                    result.FormatType = ExcelValueFormatType.PhoneDashes;
                } else if( excelFormat.StartsWithIgnoreCase( "000 000 0000;;" ) ) {
                    result.FormatType = ExcelValueFormatType.PhoneSpaces;
                } else if( excelFormat.StartsWithIgnoreCase( "(000)000-0000;;" ) ) {
                    result.FormatType = ExcelValueFormatType.PhoneNoSpace;
                } else if( excelFormat.StartsWithIgnoreCase( "000 000-0000;;" ) ) {
                    result.FormatType = ExcelValueFormatType.PhoneNoParens;
                } else {
                    result.FormatType = ExcelValueFormatType.Phone;
                }
            }

            // Deletes each quoted validator constant from the AST and hands each match to
            // HandleValidation, which copies its settings into result. Several validators can act
            // on one result, and later ones overwrite fields that earlier ones set.
            preProcessedAst = RemoveValidators.FindAndTransform( preProcessedAst, ( pattern, node ) => HandleValidation( result, node, pattern ) );
            var newChildren = new List<IAstNode>();
            // Keeps every non-null section while fewer than four have been kept. After that, a
            // Format section left with no children, for example one that held only a validator, is
            // dropped. Five sections whose fifth was only a validator therefore shrink to four,
            // which ConvertPreProcessed accepts, while five would be an error.
            foreach( var child in preProcessedAst.Children.WhereNotNull().Where( child => newChildren.Count <= 3 || !child.FunctionName.Equals( "Format" ) || (child.Children.Count != 0) ) ) {
                newChildren.Add( child );
            }
            // A clone is made only when a section was dropped; otherwise the node is kept as it
            // is.
            if( newChildren.Count != preProcessedAst.Children.Count ) {
                preProcessedAst = preProcessedAst.Clone( newChildren );
            }


            // A format starting with General"val is treated as plain numeric. It skips the pattern
            // rewrites and section conversion, so FormatSections is not assigned on this path, and
            // only the validation expressions are built.
            if( excelFormat.StartsWithIgnoreCase( "General\"val" ) ) {
                result.FormatType = ExcelValueFormatType.Numeric;
                result.ValueFormatExpression = "_";
                BuildValidationExpressions( result );
                return CacheResult( true, excelFormat, result );
            }

            // UpcaseMonths turns every all-m DateTime constant into capitals (m to M, mm to MM,
            // mmm to MMM). FixupMinutes1 and FixupMinutes2 then lower M or MM back to minutes when
            // it follows an hour token or precedes a seconds token. For example, h:mm becomes h:MM
            // and then h:mm, while mm/dd stays MM/dd. The fix-ups must run after UpcaseMonths,
            // because they match only the capital forms.
            preProcessedAst = UpcaseMonths.FindAndTransform( preProcessedAst );
            preProcessedAst = FixupMinutes1.FindAndTransform( preProcessedAst );
            preProcessedAst = FixupMinutes2.FindAndTransform( preProcessedAst );
            // Order matters here. Escape nodes become Normal first, so later patterns can include
            // them as layout nodes. Date parts are merged before numeric ones, so a section mixing
            // digits and date parts becomes DateFormat. The generic patterns run last on whatever
            // is left.
            preProcessedAst = CoalesceEscaped.FindAndTransform( preProcessedAst );
            preProcessedAst = CoalesceDateTime.FindAndTransform( preProcessedAst );
            preProcessedAst = CoalesceNumeric.FindAndTransform( preProcessedAst );
            preProcessedAst = CoalesceEmpty.FindAndTransform( preProcessedAst );
            preProcessedAst = CoalesceGeneric.FindAndTransform( preProcessedAst );
            preProcessedAst = CoalesceNormal.FindAndTransform( preProcessedAst );

            // Validators such as Text or MaxLen force text, but when every typed section is a
            // date, the type is switched back to Date and the sections are converted.
            if( result.FormatType == ExcelValueFormatType.ForceText ) {
                var autoFmt = DetermineBasicType( preProcessedAst, ref gotError );
                if( autoFmt == ExcelValueFormatType.Date ) {
                    result.FormatType = ExcelValueFormatType.Date;
                    ConvertPreProcessed( preProcessedAst, result, ref gotError );
                }
            }

            // No validator or phone match chose a type, so the sections decide it;
            // DetermineBasicType and ConvertPreProcessed both walk the same rewritten section
            // list.
            if( result.FormatType == ExcelValueFormatType.Unknown ) {
                result.FormatType = DetermineBasicType( preProcessedAst, ref gotError );
                ConvertPreProcessed( preProcessedAst, result, ref gotError );
                if( result.MakeUpper ) {
                    result.FormatSections = new ExcelValueFormatSection[0];
                    result.FormatType = ExcelValueFormatType.Text;
                }
            } else if( FormatTypeRequiresTextZeroHandling( result.FormatType ) ) {
                // Phone, combo-box and forced-text results keep the type already chosen and only
                // get their sections converted.
                ConvertPreProcessed( preProcessedAst, result, ref gotError );
                // FormatTypeRequiresTextZeroHandling includes ForceText, so the second section's
                // format is set to "Text" when ConvertPreProcessed produced at least two sections.
                // With one section, or with null sections, the sections are left as they are.
                if( result.FormatType == ExcelValueFormatType.ForceText && result.FormatSections != null && result.FormatSections.Length > 1 ) {
                    result.FormatSections[1].Format = "Text";
                }
            }

            // Both builders read the type, the sections and the fields set by validators (RoundTo,
            // MakeUpper, e-file arguments), so they must run after those are final.
            BuildValueFormatExpression( result );
            BuildValidationExpressions( result );
            return CacheResult( !gotError, excelFormat, result );
        }

        /// <summary>
        /// Returns true for the combo-box, forced-text and five phone types; for these,
        /// ToRuntimeFormat converts the sections even though the type was set by a validator or by
        /// phone detection.
        /// </summary>
        private static bool FormatTypeRequiresTextZeroHandling( ExcelValueFormatType formatType ) {
            switch( formatType ) {
                case ExcelValueFormatType.ComboBox:
                case ExcelValueFormatType.ForceText:
                case ExcelValueFormatType.Phone:
                case ExcelValueFormatType.PhoneDashes:
                case ExcelValueFormatType.PhoneSpaces:
                case ExcelValueFormatType.PhoneNoSpace:
                case ExcelValueFormatType.PhoneNoParens:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Wraps the ref overload with a fresh false flag, so either a cached Invalid result or an
        /// error during conversion gives a failure with an empty message, and the parsed format is
        /// then not returned.
        /// </summary>
        public static Result<ParsedExcelValueFormat> ToRuntimeFormat( string excelFormat ) {
            var gotError = false;
            var result = ToRuntimeFormat( excelFormat, ref gotError );
            return !gotError ? Result.Success( result ) : Result.Failure<ParsedExcelValueFormat>( string.Empty );
        }

        /// <summary>
        /// Chooses the full and partial validator names from FormatType, then puts e-file arguments
        /// in front and appends upper-casing. Unknown, CheckBox, Empty, Generic and Invalid get no
        /// name from the type, and an enum value not listed throws ArgumentOutOfRangeException.
        /// </summary>
        private static void BuildValidationExpressions( ParsedExcelValueFormat result ) {
            var numberVal = "Number";
            // Unless RoundTo is int.MaxValue, the Rnd digits choose the name: Rnd0 gives
            // RoundedNumber and Rnd2 gives RoundedNumber2. Only the Numeric case uses it.
            if( result.RoundTo != int.MaxValue ) {
                numberVal = result.RoundTo == 0 ? "RoundedNumber" : string.Format( "RoundedNumber{0}", result.RoundTo );
            }
            switch( result.FormatType ) {
                case ExcelValueFormatType.Text:
                case ExcelValueFormatType.ComboBox:
                case ExcelValueFormatType.ForceText:
                    result.ValidationExpression = "Text";
                    result.PartialValidationExpression = "PartialText";
                    break;
                case ExcelValueFormatType.Numeric:
                    result.ValidationExpression = numberVal;
                    result.PartialValidationExpression = "PartialNumber";
                    break;
                case ExcelValueFormatType.Percent:
                    result.ValidationExpression = "Percent";
                    result.PartialValidationExpression = "PartialPercent";
                    break;
                case ExcelValueFormatType.Date:
                    result.ValidationExpression = "Date";
                    result.PartialValidationExpression = "PartialDate";
                    break;
                case ExcelValueFormatType.Ein:
                    result.ValidationExpression = "Ein";
                    result.PartialValidationExpression = "PartialEin";
                    break;
                case ExcelValueFormatType.Ssn:
                    result.ValidationExpression = "Ssn";
                    result.PartialValidationExpression = "PartialSsn";
                    break;
                case ExcelValueFormatType.Phone:
                    result.ValidationExpression = "Phone";
                    result.PartialValidationExpression = "PartialPhone";
                    break;
                case ExcelValueFormatType.PhoneDashes:
                    result.ValidationExpression = "PhoneDashes";
                    result.PartialValidationExpression = "PartialPhone";
                    break;
                case ExcelValueFormatType.PhoneSpaces:
                    result.ValidationExpression = "PhoneSpaces";
                    result.PartialValidationExpression = "PartialPhone";
                    break;
                case ExcelValueFormatType.PhoneNoSpace:
                    result.ValidationExpression = "PhoneNoSpace";
                    result.PartialValidationExpression = "PartialPhone";
                    break;
                case ExcelValueFormatType.PhoneNoParens:
                    result.ValidationExpression = "PhoneNoParens";
                    result.PartialValidationExpression = "PartialPhone";
                    break;
                case ExcelValueFormatType.Unknown:
                case ExcelValueFormatType.CheckBox:
                case ExcelValueFormatType.Empty:
                case ExcelValueFormatType.Generic:
                case ExcelValueFormatType.Invalid:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // E-file arguments go in front, followed by a semicolon. A null or empty expression
            // adds nothing after it, so arguments abc on a Generic format give abc;.
            if( result.HasEfileValidator ) {
                result.ValidationExpression = result.EfileValidationArgs + ";" + result.ValidationExpression;
            }
            // Applied last, so the upper-casing suffix follows both the type's validator and any
            // e-file prefix, for example Text;Upper and PartialText;PartialUpper.
            if( result.MakeUpper ) {
                result.ValidationExpression += ";Upper";
                result.PartialValidationExpression += ";PartialUpper";
            }
        }

        /// <summary>
        /// Converts each section to its own expression and passes them to JoinWithDelimiter with [,
        /// comma and ] as delimiters. Null sections, as left by a conversion error, give an empty
        /// expression.
        /// </summary>
        private static void BuildValueFormatExpression( ParsedExcelValueFormat result ) {
            if( result.FormatSections != null ) {
                result.ValueFormatExpression = result.FormatSections.Select( ConvertSingleNumericFormat ).JoinWithDelimiter( "[", ",", "]", true );
            } else {
                result.ValueFormatExpression = "";
            }
        }

        /// <summary>
        /// Finds the one value type shared by all typed sections. A section must be a function with
        /// a single constant child, or a Format made only of Normal and Quoted literals, which is
        /// skipped; anything else gives Invalid. Sections of Unknown type, such as GenericFormat or
        /// EmptyFormat, are skipped. Two different known types, such as a NumericFormat section
        /// beside a DateFormat one, give Invalid and set gotError. With no typed section the result
        /// stays Unknown.
        /// </summary>
        private static ExcelValueFormatType DetermineBasicType( IAstNode ast, ref bool gotError ) {
            if( ast.NodeType != AstNodeType.List ) {
                gotError = true;
                return ExcelValueFormatType.Invalid;
            }
            var children = ast.Children.ToList();
            var result = ExcelValueFormatType.Unknown;

            foreach( var child in children ) {
                if( child.NodeType != AstNodeType.Function || child.Children.Count != 1 || (child.Children[0].NodeType != AstNodeType.Constant) ) {
                    if( !child.Children.IsNullOrEmpty() && (child.FunctionName == "Format") ) {
                        if( child.Children.All( n => (n.FunctionName == "Normal") || (n.FunctionName == "Quoted") ) ) {
                            continue;
                        }
                    }
                    gotError = true;
                    return ExcelValueFormatType.Invalid;
                }
                var curr = ExcelValueFormatType.Unknown;
                // EIN is tested before SSN, and both before the function name, so either digit
                // pattern wins over NumericFormat. A % anywhere in a NumericFormat constant, as in
                // 0.0%, makes it Percent.
                var fmtString = child.Children[0].ConstantValue.AsString;
                if( EIN_FORMAT.IsMatch( fmtString ) ) {
                    curr = ExcelValueFormatType.Ein;
                } else if( SSN_FORMAT.IsMatch( fmtString ) ) {
                    curr = ExcelValueFormatType.Ssn;
                } else {
                    switch( child.FunctionName ) {
                        case "NumericFormat":
                            curr = fmtString.Contains( "%" ) ? ExcelValueFormatType.Percent : ExcelValueFormatType.Numeric;
                            break;
                        case "DateFormat":
                            curr = ExcelValueFormatType.Date;
                            break;
                    }
                }
                if( curr == ExcelValueFormatType.Unknown ) {
                    continue;
                }
                if( (result != ExcelValueFormatType.Unknown) && (result != curr) ) {
                    gotError = true;
                    return ExcelValueFormatType.Invalid;
                }

                result = curr;
            }
            return result;
        }

        /// <summary>
        /// Reports whether the text contains any known special or validator keyword, ignoring case.
        /// Patterns starting with ^ must match at the start of format and the rest may match
        /// anywhere, so xMaxLen5 is special while xURL is not.
        /// </summary>
        public static bool IsSpecial( string format ) {
            bool retVal = SSN_FORMAT.IsMatch( format )
                || EIN_FORMAT.IsMatch( format )
                || PHONE_NUMBER_FORMAT.IsMatch( format )
                || UPPER_FORMAT.IsMatch( format )
                || MAXLEN_FORMAT.IsMatch( format )
                || TEXT_FORMAT.IsMatch( format )
                || URL_FORMAT.IsMatch( format )
                || OLD_DROP_TABLE_FORMAT.IsMatch( format )
                || NEW_DROP_TABLE_FORMAT.IsMatch( format )
                || NEW_DROP_TABLE_EX_FORMAT.IsMatch( format )
                || ARR_DROP_TABLE_FORMAT.IsMatch( format )
                || ARR_DROP_TABLE_EX_FORMAT.IsMatch( format )
                || ARR_DISTRIB_DROP_FORMAT.IsMatch( format )
                || CASCADED_DROP_TABLE_FORMAT.IsMatch( format )
                || CHECK_BOX_FORMAT.IsMatch( format )
                || ROUND_FORMAT.IsMatch( format )
                || AUTO_FILL_FORMAT.IsMatch( format )
                || PAD_LEFT_FORMAT.IsMatch( format )
                || PAD_RIGHT_FORMAT.IsMatch( format )
                || FILTER_FORMAT.IsMatch( format )
                || EFILE_FORMAT.IsMatch( format )
                || DISPLAY_UPPER_FORMAT.IsMatch( format )
                || MAKE_UPPER_FORMAT.IsMatch( format );


            return retVal;
        }

        /// <summary>
        /// Dispatches a node found by RemoveValidators. A constant is read as validator text, and a
        /// Quoted function with one child is unwrapped and dispatched again, so both the wrapper
        /// and its constant are handled. Other listed node kinds are ignored, and an unlisted
        /// NodeType throws.
        /// </summary>
        private static void HandleValidation( ParsedExcelValueFormat parseResult, IAstNode node, AstPattern pattern ) {
            switch( node.NodeType ) {
                case AstNodeType.Constant:
                    HandleValidationText( parseResult, node.ConstantValue.AsString );
                    break;
                case AstNodeType.Function:
                    if( node.FunctionName.Equals( "Quoted", StringComparison.OrdinalIgnoreCase ) && node.Children.Count == 1 ) {
                        HandleValidation( parseResult, node.Children[0], pattern );
                    }
                    break;
                case AstNodeType.Reference:
                case AstNodeType.List:
                case AstNodeType.Transform:
                case AstNodeType.Match:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Applies one validator text to parseResult, with checks run in order. URL, e-file and
        /// Filter each return early and skip everything after them, and only text containing Box,
        /// DropTable or CDT reaches the control checks. Fields are assigned rather than merged, and
        /// DisplayUpper and MakeUpper are assigned on every call that gets past URL and e-file, so
        /// the last validator processed decides them.
        /// </summary>
        private static void HandleValidationText( ParsedExcelValueFormat parseResult, string validationExpr ) {
            // Runs before any early return, so a URL text that also contains Upper still sets
            // ForceText.
            if( TEXT_FORMAT.IsMatch( validationExpr ) ||
                UPPER_FORMAT.IsMatch( validationExpr ) ||
                AUTO_FILL_FORMAT.IsMatch( validationExpr ) || FILTER_FORMAT.IsMatch( validationExpr ) ) {
                parseResult.FormatType = ExcelValueFormatType.ForceText;
            }

            // Everything after URL is kept as the link (URLabc stores abc), and the rest of the
            // text is not examined.
            var match = URL_FORMAT.Match( validationExpr );
            if( match.Success ) {
                parseResult.Url = match.Groups[1].Value;
                return;
            }

            // ValR( turns on regex mode. Everything between the first Val( and the last ) becomes
            // the argument text, and no later keyword is checked.
            match = EFILE_FORMAT.Match( validationExpr );
            if( match.Success ) {
                var useRegex = !string.IsNullOrEmpty( match.Groups[1].Value );
                var arguments = match.Groups[2].Value;
                ProcessEfileFormat( parseResult, arguments, useRegex );
                return;
            }

            // The AutoFill digits are kept as text, so AutoFill3 stores "3".
            match = AUTO_FILL_FORMAT.Match( validationExpr );
            if( match.Success ) {
                parseResult.AutoFillRange = match.Groups[1].Value;
            }

            // PadLeft stores a positive width and PadRight a negative one, so the sign carries the
            // side; PadRightx8 gives pad char x and PadTo -8. If both are present, PadRight runs
            // last and wins.
            match = PAD_LEFT_FORMAT.Match( validationExpr );
            if( match.Success ) {
                parseResult.PadChar = match.Groups[1].Value[0];
                parseResult.PadTo = int.Parse( match.Groups[2].Value );
            }

            match = PAD_RIGHT_FORMAT.Match( validationExpr );
            if( match.Success ) {
                parseResult.PadChar = match.Groups[1].Value[0];
                parseResult.PadTo = -int.Parse( match.Groups[2].Value );
            }

            parseResult.DisplayUpper = DISPLAY_UPPER_FORMAT.IsMatch( validationExpr );
            parseResult.MakeUpper = MAKE_UPPER_FORMAT.IsMatch( validationExpr ) || UPPER_FORMAT.IsMatch( validationExpr );
            
            // MaxLen also forces text; MaxLen20 sets MaxLen to 20.
            match = MAXLEN_FORMAT.Match( validationExpr );
            if( match.Success ) {
                parseResult.MaxLen = int.Parse( match.Groups[1].Value );
                parseResult.FormatType = ExcelValueFormatType.ForceText;
            }

            // Filter keeps everything after the keyword as the allowed characters and returns, so
            // a text containing Filter never reaches the Rnd or control checks.
            match = FILTER_FORMAT.Match( validationExpr );
            if( match.Success ) {
                parseResult.FilterChars = match.Groups[1].Value;
                return;
            }

            // The Rnd digits give the rounding count; Rnd2 sets RoundTo to 2, which
            // BuildValidationExpressions turns into RoundedNumber2.
            match = ROUND_FORMAT.Match( validationExpr );
            if( match.Success ) {
                parseResult.RoundTo = int.Parse( match.Groups[1].Value );
            }

            if( !IS_CONTROL_FORMAT.IsMatch( validationExpr ) ) {
                return;
            }

            // Each control pattern needs the text to start with its keyword followed by ( (or
            // digits for the old DropTable form), and the first one that matches returns.
            // DropTable(, DropTableEx( and DropTable3 therefore each reach only their own handler.
            match = ARR_DROP_TABLE_EX_FORMAT.Match( validationExpr );
            if( match.Success ) {
                ProcessArrDropTable( parseResult, match.Groups[1].Value, true );
                return;
            }
            match = ARR_DROP_TABLE_FORMAT.Match( validationExpr );
            if( match.Success ) {
                ProcessArrDropTable( parseResult, match.Groups[1].Value, false );
                return;
            }
            match = OLD_DROP_TABLE_FORMAT.Match( validationExpr );
            if( match.Success ) {
                ProcessOldDropTable( parseResult, match.Groups[1].Value );
                return;
            }
            match = NEW_DROP_TABLE_FORMAT.Match( validationExpr );
            if( match.Success ) {
                ProcessNewDropTable( parseResult, match.Groups[1].Value, false );
                return;
            }
            match = NEW_DROP_TABLE_EX_FORMAT.Match( validationExpr );
            if( match.Success ) {
                ProcessNewDropTable( parseResult, match.Groups[1].Value, true );
                return;
            }
            match = CASCADED_DROP_TABLE_FORMAT.Match( validationExpr );
            if( match.Success ) {
                ProcessCascadedDropTable( parseResult, match.Groups[1].Value );
                return;
            }
            // The optional digits after Box become the BoxGroup argument. FormatType is set to
            // ForceText after ProcessCheckBox, replacing the CheckBox type it assigns, while
            // ControlArguments still name CheckBox.
            match = CHECK_BOX_FORMAT.Match( validationExpr );
            if( match.Success ) {
                ProcessCheckBox( parseResult, match.Groups[1].Value );
                parseResult.FormatType = ExcelValueFormatType.ForceText;
                return;
            }
            match = ARR_DISTRIB_DROP_FORMAT.Match( validationExpr );
            if( match.Success ) {
                ProcessDistribDropTable( parseResult, match.Groups[1].Value );
            }
        }

        /// <summary>
        /// Records the raw e-file argument text and whether ValR was used;
        /// BuildValidationExpressions later puts the arguments in front of ValidationExpression.
        /// </summary>
        private static void ProcessEfileFormat( ParsedExcelValueFormat parseResult, string args, bool useRegex ) {
            parseResult.EfileValidationArgs = args;
            parseResult.EfileValidationIsRegex = useRegex;
            parseResult.HasEfileValidator = true;
        }

        /// <summary>
        /// ControlArguments start as the plain name CheckBox, and a non-empty digit group adds a
        /// BoxGroup field, so Box3 adds BoxGroup 3. int.Parse throws OverflowException for digits
        /// beyond the int range.
        /// </summary>
        private static void ProcessCheckBox( ParsedExcelValueFormat parseResult, string value ) {
            parseResult.FormatType = ExcelValueFormatType.CheckBox;
            parseResult.ControlArguments = nameof( ExcelValueFormatType.CheckBox );
            if( !string.IsNullOrEmpty( value ) ) {
                parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( "BoxGroup", int.Parse( value ) );
            }
            parseResult.ValueFormatExpression = "IF(_,\"X\",\"\")";
        }

        /// <summary>
        /// Loose boolean parse for drop-table flags. After trimming, empty text, 0 and anything
        /// starting with F or f are false, and everything else is true: FALSE and f give false,
        /// while 1, TRUE and no give true.
        /// </summary>
        private static bool StringToLogical( string str ) {
            str = str.Trim();
            return !( string.IsNullOrEmpty( str ) || ( str == "0" ) || str.StartsWith( "F", StringComparison.OrdinalIgnoreCase ) );
        }

        /// <summary>
        /// The text holds Source, then an optional MappingRange, separated by commas. LimitToList
        /// and IncludeBlank always get the Distributed defaults, true and false, because no flags
        /// are read. An empty argument list still sets Source to empty, since splitting an empty
        /// string yields one empty item.
        /// </summary>
        private static void ProcessDistribDropTable( ParsedExcelValueFormat parseResult, string value ) {
            //unlike the control functions, the format control defaults 'limit to list' to true
            //all other defaults are identical
            var dropTableType = DropTableType.Distributed;
            parseResult.FormatType = ExcelValueFormatType.ComboBox;
            parseResult.ControlArguments = dropTableType.ToString();

            var limitToList = DropTableArgs.GetDefaultLimitToList( dropTableType );
            var includeBlank = DropTableArgs.GetDefaultIncludeBlank( dropTableType );

            var parsed = value.Split( new[] { ',' } ).ToList();
            if( parsed.Count > 1 ) {
                parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.MappingRange, parsed[1].Trim() );
            }
            if( parsed.Count > 0 ) {
                parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.Source, parsed[0].Trim() );
            }
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.LimitToList, limitToList );
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.IncludeBlank, includeBlank );
        }

        /// <summary>
        /// Field names passed to WithEnhancedField for combo-box control arguments, together with
        /// the default flag values for each drop-table type.
        /// </summary>
        public static class DropTableArgs {
            //The argument lists for these functions are pretty messy. 
            //Instead of having a somewhat readable list or an easily extensible list, these use the 'enhanced field' system to
            //hide a huge amount of arguments behind the 'combobox' format control.
            public const string MappingRange = "MappingRange";
            public const string Source = "Source;"; //technically this isn't a named argument, so the colon can't be there
            public const string Destination = "Destination";
            public const string LimitToList = "LimitToList";
            public const string IncludeBlank = "IncludeBlank";
            public const string DisplayCols = "DisplayCols";
            public const string ReturnCol = "ReturnCol";
            public const string EditOnly = "EditOnly";

            /// <summary>
            /// Standard lists default to not limiting input to the list, while Array and
            /// Distributed limit it. Cascaded and any other value throw, and
            /// ProcessCascadedDropTable does not call this.
            /// </summary>
            public static bool GetDefaultLimitToList( DropTableType dropTableType ) {
                switch( dropTableType ) {
                    case DropTableType.Standard:
                        return false;
                    case DropTableType.Array:
                        return true;
                    case DropTableType.Distributed:
                        return true;
                    case DropTableType.Cascaded:
                    default:
                        throw new ArgumentOutOfRangeException( "Invalid DropTableType" );
                }
            }

            /// <summary>
            /// Only Standard includes a blank entry by default; Array and Distributed do not, and
            /// Cascaded or any other value throws.
            /// </summary>
            public static bool GetDefaultIncludeBlank( DropTableType dropTableType ) {
                switch( dropTableType ) {
                    case DropTableType.Standard:
                        return true;
                    case DropTableType.Array:
                        return false;
                    case DropTableType.Distributed:
                        return false;
                    case DropTableType.Cascaded:
                    default:
                        throw new ArgumentOutOfRangeException( "Invalid DropTableType" );
                }
            }
        }


        /// <summary>
        /// Cascaded tables keep the whole argument text, unsplit, under RawArguments and skip the
        /// default flags, whose getters would throw for Cascaded.
        /// </summary>
        private static void ProcessCascadedDropTable( ParsedExcelValueFormat parseResult, string value ) {
            //unlike the other validator formats, CDT is called FormatLine
            //the other difference is that the CDT arguments are almost completely different from the others
            parseResult.FormatType = ExcelValueFormatType.ComboBox;
            parseResult.ControlArguments = DropTableType.Cascaded.ToString();
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( "RawArguments", value );
        }
        /// <summary>
        /// Reads positional arguments after an optional leading Destination: Source, ReturnCol,
        /// DisplayCols, LimitToList, IncludeBlank. DropTableEx(B5,Tbl,2,1,0,1) gives Destination
        /// B5, Source Tbl, ReturnCol 2, DisplayCols 1, LimitToList false and IncludeBlank true.
        /// Missing flags keep the Standard defaults, false and true.
        /// </summary>
        private static void ProcessNewDropTable( ParsedExcelValueFormat parseResult, string value, bool isEx ) {
            parseResult.FormatType = ExcelValueFormatType.ComboBox;

            var dropTableType = DropTableType.Standard;
            parseResult.ControlArguments = dropTableType.ToString();
            var limitToList = DropTableArgs.GetDefaultLimitToList( dropTableType );
            var includeBlank = DropTableArgs.GetDefaultIncludeBlank( dropTableType );

            // This is a plain comma split, so no single argument can contain a comma. An empty
            // argument list yields one empty item, which becomes an empty Source.
            var parsed = value.Split( new[] { ',' } ).ToList();

            // Destination is stored without trimming, unlike the other text arguments. It is
            // removed so the remaining indices line up with the plain DropTable form.
            if( isEx && parsed.Count > 0 ) {
                //DropTableEx starts with output cells, the others don't
                parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.Destination, parsed[0] );
                parsed.RemoveAt( 0 );
            }
            // The flags are parsed before the text fields but written after them, so both flags
            // are always passed to WithEnhancedField, whether given or not.
            if( parsed.Count > 4 ) {
                includeBlank = StringToLogical( parsed[4] );
            }
            if( parsed.Count > 3 ) {
                limitToList = StringToLogical( parsed[3] );
            }

            if( parsed.Count > 2 ) {
                parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.DisplayCols, parsed[2].Trim() );
            }
            if( parsed.Count > 1 ) {
                parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.ReturnCol, parsed[1].Trim() );
            }
            if( parsed.Count > 0 ) {
                parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.Source, parsed[0].Trim() );
            }
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.LimitToList, limitToList );
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.IncludeBlank, includeBlank );
        }

        /// <summary>
        /// Handles the digit form: no arguments are parsed, the Standard defaults apply, EditOnly
        /// is false, and Source is rebuilt as the keyword plus digits, so DropTable3 gives Source
        /// DropTable3.
        /// </summary>
        private static void ProcessOldDropTable( ParsedExcelValueFormat parseResult, string value ) {
            //has a trailing colon but not leading colon
            //we may have to parse it manually to remove the colon
            var dropTableType = DropTableType.Standard;
            var limitToList = DropTableArgs.GetDefaultLimitToList( dropTableType );
            var includeBlank = DropTableArgs.GetDefaultIncludeBlank( dropTableType );

            parseResult.FormatType = ExcelValueFormatType.ComboBox;
            parseResult.ControlArguments = dropTableType.ToString();
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.LimitToList, limitToList );
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.IncludeBlank, includeBlank );
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.EditOnly, false );
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.Source, "DropTable" + value ); //adding "DropTable" is just a patch for optimization
        }

        /// <summary>
        /// Uses the same positional layout as ProcessNewDropTable, but with the Array defaults
        /// (LimitToList true, IncludeBlank false). ReturnCol is always set and defaults to 1, so
        /// ArrDropTable(List) gives Source List and ReturnCol 1.
        /// </summary>
        private static void ProcessArrDropTable( ParsedExcelValueFormat parseResult, string value, bool isEx ) {
            parseResult.FormatType = ExcelValueFormatType.ComboBox;

            var dropTableType = DropTableType.Array;
            parseResult.ControlArguments = dropTableType.ToString();

            var limitToList = DropTableArgs.GetDefaultLimitToList( dropTableType );
            var includeBlank = DropTableArgs.GetDefaultIncludeBlank( dropTableType );

            var parsed = value.Split( new[] { ',' } ).ToList();

            if( isEx && parsed.Count > 0 ) {
                //ArrDropTableEx starts with output cells, the others don't
                parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.Destination, parsed[0] );
                parsed.RemoveAt( 0 );
            }
            if( parsed.Count > 4 ) {
                includeBlank = StringToLogical( parsed[4] );
            }
            if( parsed.Count > 3 ) {
                limitToList = StringToLogical( parsed[3] );
            }

            if( parsed.Count > 2 ) {
                parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.DisplayCols, parsed[2].Trim() );
            }
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.ReturnCol, parsed.Count > 1 ? parsed[1].Trim() : "1" );
            if( parsed.Count > 0 ) {
                parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.Source, parsed[0].Trim() );
            }

            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.LimitToList, limitToList );
            parseResult.ControlArguments = parseResult.ControlArguments.WithEnhancedField( DropTableArgs.IncludeBlank, includeBlank );
        }

        /// <summary>
        /// Maps the section count to roles the way spreadsheet formats do: one section covers all
        /// numbers, two split non-negative from negative, three add zero, and four add text. Zero
        /// sections, more than four, or a root that is not a list set gotError and leave
        /// FormatSections null.
        /// </summary>
        private static void ConvertPreProcessed( IAstNode ast, ParsedExcelValueFormat result, ref bool gotError ) {
            if( ast.NodeType != AstNodeType.List ) {
                gotError = true;
                result.FormatSections = null;
                return;
            }
            var children = ast.Children.ToList();
            switch( children.Count ) {
                case 1:
                    result.FormatSections = new[] {
                        ToSingleFormat(children[0], ExcelValueFormatSectionType.Numeric, ref gotError)
                    };
                    break;
                case 2:
                    result.FormatSections = new[] {
                        ToSingleFormat(children[0], ExcelValueFormatSectionType.NonNegative, ref gotError),
                        ToSingleFormat(children[1], ExcelValueFormatSectionType.Negative, ref gotError)
                    };
                    break;
                case 3:
                    result.FormatSections = new[] {
                        ToSingleFormat(children[0], ExcelValueFormatSectionType.Positive, ref gotError),
                        ToSingleFormat(children[1], ExcelValueFormatSectionType.Negative, ref gotError),
                        ToSingleFormat(children[2], ExcelValueFormatSectionType.Zero, ref gotError)
                    };
                    break;
                case 4:
                    result.FormatSections = new[] {
                        ToSingleFormat(children[0], ExcelValueFormatSectionType.Positive, ref gotError),
                        ToSingleFormat(children[1], ExcelValueFormatSectionType.Negative, ref gotError),
                        ToSingleFormat(children[2], ExcelValueFormatSectionType.Zero, ref gotError),
                        ToSingleFormat(children[3], ExcelValueFormatSectionType.Text, ref gotError),
                    };
                    break;
                default:
                    gotError = true;
                    result.FormatSections = null;
                    break;
            }
        }

        /// <summary>
        /// Builds one section. A function with a single constant child takes its type from
        /// ToFormatType and its text from the constant. A Format made only of Normal and Quoted
        /// literals becomes a Text section whose text joins the literals, with quoted ones wrapped
        /// in double quotes again: Normal x and Quoted abc give x"abc". Anything else is an Invalid
        /// section and sets gotError.
        /// </summary>
        private static ExcelValueFormatSection ToSingleFormat( IAstNode astNode, ExcelValueFormatSectionType sectionType, ref bool gotError ) {
            var retVal = new ExcelValueFormatSection();
            retVal.FormatSection = sectionType;
            if( astNode.NodeType != AstNodeType.Function || astNode.Children.Count != 1 ||
                (astNode.Children[0].NodeType != AstNodeType.Constant) ) {

                if( !astNode.Children.IsNullOrEmpty() && (astNode.FunctionName == "Format") ) {
                    if( astNode.Children.All( n => (n.FunctionName == "Normal" || n.FunctionName == "Quoted") ) ) {
                        retVal.FormatType = ExcelValueFormatType.Text;
                        retVal.Format = "";
                        foreach ( var child in astNode.Children ) {
                            switch( child.FunctionName ) {
                                case "Quoted":
                                    retVal.Format = retVal.Format + "\"" + child.Children[0].ConstantValue.AsString + "\"";
                                    break;
                                case "Normal":
                                    retVal.Format += child.Children[0].ConstantValue.AsString;
                                    break; 
                            }
                        }
                        return retVal;
                    }
                }

                gotError = true;
                retVal.FormatType = ExcelValueFormatType.Invalid;
                return retVal;
            }
            retVal.FormatType = ToFormatType( astNode.FunctionName );
            retVal.Format = astNode.Children[0].ConstantValue.AsString;
            //check for trailing "." in numeric format, it's not parseable as is
            if( (retVal.FormatType == ExcelValueFormatType.Numeric) && (retVal.Format[retVal.Format.Length - 1] == '.') && (retVal.Format.Length > 1) ) {
                var nextBack = retVal.Format[retVal.Format.Length - 2];
                if( (nextBack == '#') || (nextBack == '0') ) {
                    retVal.Format += "\\.";
                }
            }
            return retVal;
        }

        /// <summary>
        /// Only the coalesced node names are known here. Percent is never returned, so percent
        /// sections are typed Numeric, and only DetermineBasicType tells them apart.
        /// </summary>
        private static ExcelValueFormatType ToFormatType( string functionName ) {
            switch( functionName ) {
                case "NumericFormat":
                    return ExcelValueFormatType.Numeric;
                case "GenericFormat":
                    return ExcelValueFormatType.Generic;
                case "DateFormat":
                    return ExcelValueFormatType.Date;
                case "EmptyFormat":
                    return ExcelValueFormatType.Empty;
                default:
                    return ExcelValueFormatType.Invalid;
            }
        }

        /// <summary>
        /// Builds one section's expression: a condition on N chosen by the section role, then ?,
        /// then the format text in single quotes. A Positive numeric #,##0 gives N&gt;0?'#,##0',
        /// and a Negative 0.00 gives N&lt;0?-_?'0.00'. An Empty single section gives N?"".
        /// </summary>
        private static string ConvertSingleNumericFormat( ExcelValueFormatSection fmt ) {
            string retVal;
            switch( fmt.FormatSection ) {
                case ExcelValueFormatSectionType.Numeric:
                    retVal = "N";
                    break;
                case ExcelValueFormatSectionType.Positive:
                    retVal = "N>0";
                    break;
                case ExcelValueFormatSectionType.Zero:
                    retVal = "N=0";
                    break;
                case ExcelValueFormatSectionType.NonNegative:
                    retVal = "N>=0";
                    break;
                case ExcelValueFormatSectionType.Negative:
                    retVal = "N<0?-_";
                    break;
                case ExcelValueFormatSectionType.Text:
                    retVal = "_";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Date sections wrap the condition in [D?_, ... ?_:>D], so a single-section date
            // mm/dd/yyyy gives [D?_,N?_:>D]?'mm/dd/yyyy'.
            if( fmt.FormatType == ExcelValueFormatType.Date ) {
                retVal = "[D?_," + retVal + "?_:>D]";
            }
            switch( fmt.FormatType ) {
                case ExcelValueFormatType.Text:
                case ExcelValueFormatType.Numeric:
                case ExcelValueFormatType.Percent:
                case ExcelValueFormatType.Date:
                case ExcelValueFormatType.Generic:
                    // Single quotes inside the format are doubled, so 0'x is written as '0''x'.
                    return retVal + "?'" + fmt.Format.Replace( "'", "''" ) + "'";
                case ExcelValueFormatType.Empty:
                    return retVal + "?\"\"";
                case ExcelValueFormatType.Unknown:
                case ExcelValueFormatType.CheckBox:
                case ExcelValueFormatType.ComboBox:
                case ExcelValueFormatType.Invalid:
                    // These types carry no format text and end with ?_. Section types outside both
                    // lists, such as Ein or Phone, throw.
                    return retVal + "?_";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// Builds the AST rewrite patterns once; ToRuntimeFormat applies them in its own fixed
        /// order, not in the order they are built here.
        /// </summary>
        static ExcelFormatConverter() {
            // NormalOrSpecialStar and NormalOrSpecial offer the same four layout alternatives
            // (Fill, Color, Space and Normal) and differ only in the '*' argument passed to the
            // first.
            NormalOrSpecialStar = new AstPatternOr( '*', "", new[] { 
                new AstMatchFunction( "", "Fill" ),
                new AstMatchFunction( "", "Color" ), 
                new AstMatchFunction( "", "Space" ), 
                new AstMatchFunction( "", "Normal" ),
            } );
            NormalOrSpecial = new AstPatternOr( "", new[] { 
                new AstMatchFunction( "", "Fill" ),
                new AstMatchFunction( "", "Color" ), 
                new AstMatchFunction( "", "Space" ), 
                new AstMatchFunction( "", "Normal" ),
            } );

            // Matches a Quoted node whose constant passes AstMatchConstantValidation and deletes
            // it; ToRuntimeFormat supplies the callback that records each match.
            RemoveValidators = new AstMatchFunction( "", "Quoted", new[] { new AstMatchConstantValidation( "", null, null ) }, new AstDeleteNode() );

            // Constants made only of lower-case m inside a DateTime node are upper-cased. The
            // regex is case-sensitive, so a capital M is not matched.
            UpcaseMonths = new AstMatchFunction( "", "DateTime", new AstPattern[] { 
                new AstMatchAny( '*', "*" ),
                new AstMatchConstantRegex( "month", @"^m+$", RegexOptions.None, 
                    new AstTransformConst( v =>v.AsString.ToUpper() )
                ),
                new AstMatchAny( '*', "*" ), 
            } );
            RemoveRepeats = new AstMatchFunction( "", "Fill", null, new AstDeleteNode() );
            RemoveSpaces = new AstMatchFunction( "", "Space", null, new AstDeleteNode() );
            // An hour part (h, hh or [h]) followed, after any layout nodes, by M or MM: the M part
            // is replaced with m or mm, so the MM of h:MM becomes mm.
            FixupMinutes1 = new AstMatchFunction( "", "Format", new[] { 
                new AstMatchAny('*', ""),
                new AstMatchFunction( "", "DateTime", new[] {
                    new AstPatternOr( "", new[] {
                        new AstMatchConstant("", "h"),
                        new AstMatchConstant("", "hh"),
                        new AstMatchConstant("", "[h]"),
                    } ),
                } ),
                NormalOrSpecialStar,
                new AstMatchFunction( "", "DateTime", new[] {
                    new AstPatternOr( "", new[] {
                        new AstMatchConstant("", "M", new AstReplaceConst("m")),
                        new AstMatchConstant("", "MM", new AstReplaceConst("mm")),
                    } ), 
                } ),
                new AstMatchAny('*', "*"),
            } );
            // M or MM followed, after any layout nodes, by a seconds part (s, ss or [s]) becomes m
            // or mm, so MM:ss becomes mm:ss.
            FixupMinutes2 = new AstMatchFunction( "", "Format", new[] { 
                new AstMatchAny('*', ""),
                new AstMatchFunction( "", "DateTime", new[] {
                    new AstPatternOr( "", new[] {
                        new AstMatchConstant("", "M", new AstReplaceConst("m")),
                        new AstMatchConstant("", "MM", new AstReplaceConst("mm")),
                    } ), 
                } ),
                NormalOrSpecialStar,
                new AstMatchFunction( "", "DateTime", new[] {
                    new AstPatternOr( "", new[] {
                        new AstMatchConstant("", "s"),
                        new AstMatchConstant("", "ss"),
                        new AstMatchConstant("", "[s]"),
                    } ),
                } ),
                new AstMatchAny('*', "*"),
            } );

            // The child constant of an Escape node is rewritten by EscapeConst, and the node is
            // replaced with a Normal function, so escaped characters then count as ordinary
            // literals for the coalesce patterns.
            CoalesceEscaped = new AstMatchFunction( "", "Escape", new[] {
                new AstMatchAny("", null, new AstTransformConst( EscapeConst )),
            }, new AstReplaceFunc( "Normal" ) );

            // A Format built from DateTime parts mixed with Numeric parts or layout nodes, with
            // AM/PM parts after them, collapses into a DateFormat node. Before that, the AM/PM
            // constant is rewritten to tt and its node is renamed DateTime.
            CoalesceDateTime = new AstMatchFunction( "", "Format", new AstPattern[] {
                new AstPatternOr('*',"",new[] {
                    new AstMatchFunction("", "Numeric"),
                    NormalOrSpecial,
                }),
                new AstMatchFunction( '+', "","DateTime"),
                new AstPatternOr('*', "", new[] {
                    new AstMatchFunction("", "Numeric"),
                    new AstMatchFunction("", "DateTime"),
                    NormalOrSpecial,
                }),
                new AstPatternOr('*', "", new[] {
                    new AstMatchFunction( "", "AMPM", new[] {
                        new AstMatchConstant("", "AM/PM", new AstTransformConst(c => (Variant) "tt") ),
                    },new AstReplaceFunc("DateTime"))
                }),
            }, new AstCoalesce( "DateFormat" ) );
            // A Format of Numeric parts with layout nodes around them collapses into
            // NumericFormat. It runs after CoalesceDateTime, so sections that held DateTime parts
            // are already DateFormat.
            CoalesceNumeric = new AstMatchFunction( "", "Format", new[] {
                NormalOrSpecialStar,
                new AstMatchFunction('+',"","Numeric"),
                new AstPatternOr('*',"",new[] {
                    new AstMatchFunction("", "Numeric"),
                    NormalOrSpecial,
                }),
            }, new AstCoalesce( "NumericFormat" ) );
            // Layout nodes together with Exponent parts collapse into GenericFormat. This pattern
            // runs last, after CoalesceEmpty and CoalesceGeneric.
            CoalesceNormal = new AstMatchFunction( "", "Format", new[] {
                new AstPatternOr('+', "", new[] {
                    NormalOrSpecial,
                    new AstMatchFunction("", "Exponent")
                }),
            }, new AstCoalesce( "GenericFormat" ) );
            // A Format matched by an empty child pattern list becomes EmptyFormat, which
            // ToFormatType maps to Empty and ConvertSingleNumericFormat writes as ?"".
            CoalesceEmpty = new AstMatchFunction( "", "Format", new AstPattern[0], new AstCoalesce( "EmptyFormat" ) );
            // A Format of layout nodes only becomes GenericFormat. Quoted is not among the
            // alternatives, so sections still holding quoted literals stay Format nodes, and
            // ToSingleFormat later turns them into Text sections.
            CoalesceGeneric = new AstMatchFunction( "", "Format", new[] {
                NormalOrSpecialStar,
            }, new AstCoalesce( "GenericFormat" ) );
        }
    }
}
