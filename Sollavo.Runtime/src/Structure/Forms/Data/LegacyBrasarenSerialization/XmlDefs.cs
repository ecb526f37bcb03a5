/*
 * Holds the element and attribute names of the MX XML format as string constants, grouped into
 * return, book, array, delta, header, list and tag sections. Because the members are const, each
 * value is built into the code that references it. Several attribute strings repeat across
 * sections, such as "name", "type", "mode", "idx", "ref", "val" and "saved". This is allowed
 * because XML only forbids repeating an attribute within a single element.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
  /// <summary>
  /// Constants defining the elements and attributes of the MX XML format.
  /// </summary>
  internal class XmlDefs
  {
    #region Mx Return Constants

    /// <summary>
    /// Return, book and header element names use an "mx" prefix, while array, delta and list
    /// elements use "dl". XML names are case-sensitive, so both the prefix and the letter case must
    /// match exactly.
    /// </summary>
    public const string MX_RETURN_ELEM = "mxReturn";
    /// <summary>
    /// This differs from MX_REVISION_ELEM only by the trailing "s" ("mxRevs" against "mxRev"), so
    /// mixing up the two constants changes which element name is used.
    /// </summary>
    public const string MX_REVISIONS_ELEM = "mxRevs"; //Revisions delta for the return
    /// <summary>
    /// This value "name" is shared with MX_VALUE_NAME_ATT, MX_ARR_NAME_ATT, MX_ARR_COL_DEF_NAME_ATT
    /// and MX_DELTA_NAME_ATT. The equal strings only stay apart when they are placed on different
    /// elements.
    /// </summary>
    public const string MX_RETURN_NAME_ATT = "name";
    public const string MX_RETURN_FINALIZED_ATT = "finalized";

    // Mx Data

    public const string MX_DATA_ELEM = "mxData";

    public const string MX_VALUE_ELEM = "mxValue";
    public const string MX_VALUE_NAME_ATT = "name";
    /// <summary>
    /// This is the same string as MX_DELTA_VALUE_ATT, so searching the code by value finds both
    /// constants.
    /// </summary>
    public const string MX_VALUE_VAL_ATT = "val";

    // Mx Updates (pseudo delta)

    public const string MX_UPDATES_ELEM = "mxUpdates";
    public const string MX_REVISION_ELEM = "mxRev";

    #endregion

    #region Mx Book Constants

    // Mx Book

    public const string MX_BOOK_ELEM = "mxBook";
    public const string MX_BOOK_ATT = "book";
    public const string MX_SHEET_ATT = "sheet";
    public const string MX_BOOK_MASTER_ATT = "master";
    public const string MX_CUSTOM_MASTER_ATT = "custom";
    public const string MX_BOOK_VIEWABLE_ATT = "viewable";
    public const string MX_BOOK_SAVED_ATT = "saved";
    /// <summary>
    /// The value is written "needRoll" with a capital R. Since names are case-sensitive, "needroll"
    /// would be a different attribute.
    /// </summary>
    public const string MX_BOOK_NEEDS_ROLLOVER_ATT = "needRoll";
    public const string MX_BOOK_TYPE_ATT = "type"; // rev or vtd
    /// <summary>
    /// This and the next constant are the two values that the comment on MX_BOOK_TYPE_ATT lists.
    /// They are attribute values, not names, and are lower case like the attribute itself.
    /// </summary>
    public const string MX_BOOK_TYPE_REV = "rev";
    public const string MX_BOOK_TYPE_VTD = "vtd";
    /// <summary>
    /// The value is mixed case, "parenNegNum", and must be spelled exactly this way.
    /// </summary>
    public const string MX_BOOK_PARENNEGGNUM_ATT = "parenNegNum";

    #endregion

    #region Array constants

    public const string MX_ARR_ELEM = "dlArray";
    public const string MX_ARR_REFERENCE_ATT = "ref";
    public const string MX_ARR_NAME_ATT = "name";
    /// <summary>
    /// Although the constant carries a delta name, it sits in the array group. Its value "type" is
    /// also used by MX_BOOK_TYPE_ATT and MX_DELTA_CMTTYPE_ATT.
    /// </summary>
    public const string MX_DELTA_TYPE_ATT = "type";
    public const string MX_ARR_NUM_ROWS_ATT = "rows";
    public const string MX_ARR_NUM_COLS_ATT = "cols";
    /// <summary>
    /// Here the constant name and the XML name differ ("subsize"), and MX_ARR_COL_OFFSET_ATT is
    /// "sub", so search by value when tracing the format.
    /// </summary>
    public const string MX_ARR_OFFSET_ATT = "subsize";
    /// <summary>
    /// Array rows and columns use "dlRec" and "dlCol" with the position attributes "rec" and "col".
    /// These are separate from the delta group's dlRowInfo and dlColumnInfo elements.
    /// </summary>
    public const string MX_ARR_ROW_ELEM = "dlRec";
    public const string MX_ARR_ROW_POS_ATT = "rec";
    public const string MX_ARR_COL_ELEM = "dlCol";
    public const string MX_ARR_COL_POS_ATT = "col";
    public const string MX_ARR_COL_OFFSET_ATT = "sub";
    public const string MX_ARR_COL_DEF_ELEM = "dlColDef";
    public const string MX_ARR_COL_DEF_NAME_ATT = "name";

    #endregion

    #region Mx Delta constants

    public const string MX_DELTA_ELEM = "dlBookDelta";
    public const string MX_DELTA_HEADER = "dlHeader";
    public const string MX_DELTA_DESC = "dlDesc";
    public const string MX_DELTA_FILE_ATT = "file";

    public const string MX_DELTA_CELL_ELEM = "dlCell";
    public const string MX_DELTA_SHEET_ELEM = "dlSheet";
    public const string MX_DELTA_GEOM_ELEM = "dlGeom";
    /// <summary>
    /// MX_DELTA_BLOCK_ELEM maps to "dlMove", so the constant name and the XML name share no word.
    /// </summary>
    public const string MX_DELTA_BLOCK_ELEM = "dlMove";
    public const string MX_DELTA_PASTE_ELEM = "dlPaste";
    public const string MX_DELTA_DATA_ELEM = "dlData";
    public const string MX_DELTA_SHEETS_ELEM = "dlSheets";
    public const string MX_DELTA_NAME_ELEM = "dlName";
    public const string MX_DELTA_NAMES_ELEM = "dlNames";
    public const string MX_DELTA_MERGE_ELEM = "dlMerge";
    /// <summary>
    /// "dlUnMerge" has a capital M in the middle, unlike "dlMerge", and must match exactly.
    /// </summary>
    public const string MX_DELTA_UNMERGE_ELEM = "dlUnMerge";
    /// <summary>
    /// Sheet operation elements spell their words out ("dlAddSheet", "dlDeleteSheet"), while the
    /// constant names shorten them to ADD, DUP, DEL, REN and MOV.
    /// </summary>
    public const string MX_DELTA_SHEET_ADD_ELEM = "dlAddSheet";
    public const string MX_DELTA_SHEET_DUP_ELEM = "dlDupSheet";
    public const string MX_DELTA_SHEET_DEL_ELEM = "dlDeleteSheet";
    public const string MX_DELTA_SHEET_REN_ELEM = "dlRenameSheet";
    public const string MX_DELTA_SHEET_MOV_ELEM = "dlMoveSheet";
    public const string MX_DELTA_OBJECT_ELEM = "dlObject";
    public const string MX_DELTA_OLE_ELEM = "dlOle";
    public const string MX_DELTA_TAGTYPES_ELEM = "dlTagTypes";
    public const string MX_DELTA_TAGTYPE_ELEM = "dlTagType";
    /// <summary>
    /// Comment types follow the same plural and singular pairing as the tag types above:
    /// "dlCommentTypes" and "dlCommentType".
    /// </summary>
    public const string MX_DELTA_CMTTYPES_ELEM = "dlCommentTypes";
    public const string MX_DELTA_CMTTYPE_ELEM = "dlCommentType";
    public const string MX_DELTA_CMT_ELEM = "dlComment";
    public const string MX_DELTA_BINDING_ELEM = "dlBinding";
    public const string MX_DELTA_BINDINGS_ELEM = "dlBindings";

    // Data are to be entered as attributes of the element.

    public const string MX_DELTA_RANGE_ATT = "rng";
    /// <summary>
    /// This has the same value "rng" as MX_DELTA_RANGE_ATT, so a range and a span share one
    /// attribute name and cannot both appear on one element.
    /// </summary>
    public const string MX_DELTA_SPAN_ATT = "rng";
    public const string MX_DELTA_OFFSET_ATT = "off";
    public const string MX_DELTA_VALUE_ATT = "val";
    public const string MX_DELTA_CALCULATED_VALUE_ATT = "cv";
    public const string MX_DELTA_OVERRIDE_ATT = "ovr";
    public const string MX_DELTA_RTF_ATT = "rtf";
    public const string MX_DELTA_FORMULA_ATT = "fmla";
    public const string MX_DELTA_FORMAT_ATT = "fmt";
    public const string MX_DELTA_FCODE_ATT = "fcode";
    public const string MX_DELTA_REFERENCE_ATT = "ref";
    public const string MX_DELTA_NAME_ATT = "name";
    public const string MX_DELTA_NAME2_ATT = "name2";
    public const string MX_DELTA_SHOW_RICH_BOX_ATT = "rich";
    public const string MX_DELTA_HIDDEN_STATE_ATT = "hide";
    public const string MX_DELTA_FROM_VER_ATT = "src";
    public const string MX_DELTA_TO_VER_ATT = "dst";
    /// <summary>
    /// The column offset is "dy" and the next constant makes the row offset "dx", so use the
    /// constants and do not assume that x means columns.
    /// </summary>
    public const string MX_DELTA_COL_OFFSET_ATT = "dy";
    public const string MX_DELTA_ROW_OFFSET_ATT = "dx";

    // Geom attributes
    public const string MX_DELTA_GEOM_MODE_ATT = "mode";
    public const string MX_DELTA_FIXUP_ATT = "fixup";
    public const string MX_DELTA_REFID_ATT = "refid";
    public const string MX_DELTA_PREV_ATT = "prev";
    
    // Binding attributes
    public const string MX_DELTA_OBJECT_ATT = "obj";

    // Sheet attributes
    public const string MX_DELTA_OPERATION_ATT = "op";
    public const string MX_DELTA_COLUMN_TWIPS_ATT = "coltwips";
    public const string MX_DELTA_BETA_ATT = "beta";

    // Data attributes
    public const string MX_DELTA_MODE_ATT = "mode";
    /// <summary>
    /// This is the only value constant given for the "mode" attribute, which MX_DELTA_GEOM_MODE_ATT
    /// also uses as its name. The value is case-sensitive "tpVtd".
    /// </summary>
    public const string MX_DELTA_MODE_VAL_TPVTD = "tpVtd";
    public const string MX_DELTA_APPEND_ATT = "append";

    // Object attributes
    public const string MX_DELTA_OBJECT_COMPRESS_ATT = "objCompress";

    // Name and tags
    public const string MX_DELTA_IDX_ATT = "idx";
    /// <summary>
    /// "idx", "idx2" and "didx" form one family, and "idx" is also the value of MX_HEADER_INDEX_ATT
    /// in the header group.
    /// </summary>
    public const string MX_DELTA_IDX2_ATT = "idx2";
    public const string MX_DELTA_IDX_DUP_ATT = "didx";
    public const string MX_DELTA_EXT_SHEET_ATT = "extsheet";

    //Formatting
    public const string MX_DELTA_FONT_IDX_ATT = "font";
    /// <summary>
    /// Formatting attributes are short abbreviations, and some sit one letter apart from other
    /// constants, such as "hid" here and "hide" for MX_DELTA_HIDDEN_STATE_ATT. Always pick them by
    /// constant name.
    /// </summary>
    public const string MX_DELTA_VAL_FMT_IDX_ATT = "vfmt";
    public const string MX_DELTA_MERGED_CELL_ATT = "mcell";
    public const string MX_DELTA_FILL_PATTERN_ATT = "fpat";
    public const string MX_DELTA_FG_COLOR_ATT = "fgc";
    public const string MX_DELTA_BG_COLOR_ATT = "bgc";
    public const string MX_DELTA_OCR_ALIGN_ATT = "ocra";
    public const string MX_DELTA_CELL_STYLE_ATT = "style";
    public const string MX_DELTA_H_ALIGN_ATT = "ha";
    public const string MX_DELTA_V_ALIGN_ATT = "va";
    public const string MX_DELTA_LOCKED_ATT = "lck";
    public const string MX_DELTA_HIDDEN_ATT = "hid";
    public const string MX_DELTA_IS_STYLE_ATT = "iss";
    public const string MX_DELTA_WRAP_ATT = "wrap";
    public const string MX_DELTA_USE_BITS_ATT = "use";
    /// <summary>
    /// Border attributes follow a fixed scheme: "bs" for style or "bc" for color, followed by l, r,
    /// t or b for left, right, top and bottom.
    /// </summary>
    public const string MX_DELTA_BORDER_STYLE_LEFT_ATT = "bsl";
    public const string MX_DELTA_BORDER_STYLE_RIGHT_ATT = "bsr";
    public const string MX_DELTA_BORDER_STYLE_TOP_ATT = "bst";
    public const string MX_DELTA_BORDER_STYLE_BOTTOM_ATT = "bsb";
    public const string MX_DELTA_BORDER_COLOR_LEFT_ATT = "bcl";
    public const string MX_DELTA_BORDER_COLOR_RIGHT_ATT = "bcr";
    public const string MX_DELTA_BORDER_COLOR_TOP_ATT = "bct";
    public const string MX_DELTA_BORDER_COLOR_BOTTOM_ATT = "bcb";

    //Formatting
    public const string MX_DELTA_FORMAT_ELEM = "dlFormat";
    /// <summary>
    /// The list name is the element name plus "s". Fonts ("dlFont", "dlFonts") and value formats
    /// ("dlVFmt", "dlVFmts") use the same pattern below.
    /// </summary>
    public const string MX_DELTA_FORMAT_LIST = "dlFormats";

    // Column and row list
    public const string MX_DELTA_FIRST_RC_ATT = "firstrc";
    /// <summary>
    /// The sizing names build on each other: a "2" suffix marks the second value, and a "d" prefix
    /// marks the default, as in "size2", "dsize" and "dsize2".
    /// </summary>
    public const string MX_DELTA_LAST_RC_ATT = "lastrc";
    public const string MX_DELTA_SIZE_ATT = "size";
    public const string MX_DELTA_SIZE2_ATT = "size2";
    public const string MX_DELTA_AUTO_ATT = "auto";
    public const string MX_DELTA_DEF_SIZE_ATT = "dsize";
    public const string MX_DELTA_DEF_SIZE2_ATT = "dsize2";
    public const string MX_DELTA_DEF_AUTO_ATT = "dauto";

    // Geom - attributes are contextual.
    public const string MX_DELTA_HDR_SIZE_ATT = "hdr";
    public const string MX_DELTA_CELL1_ATT = "cell1";
    public const string MX_DELTA_CELL2_ATT = "cell2";

    /// <summary>
    /// Row and column entries end in "Info" and their collections end in "List". "dlRCInfo" is the
    /// only one that combines both letters.
    /// </summary>
    public const string MX_DELTA_RC_LIST = "dlRCInfo";
    public const string MX_DELTA_COLUMN_ELEM = "dlColumnInfo";
    public const string MX_DELTA_COLUMN_LIST = "dlColumnList";
    public const string MX_DELTA_ROW_ELEM = "dlRowInfo";
    public const string MX_DELTA_ROW_LIST = "dlRowList";

    // FontInfo, ValFmtInfo
    public const string MX_DELTA_BITS_ATT = "bits";
    /// <summary>
    /// "default" is spelled out in full, while the sizing defaults above use only a "d" prefix.
    /// </summary>
    public const string MX_DELTA_DEFAULT_ATT = "default";
    public const string MX_DELTA_HEIGHT_ATT = "ht";

    // WindowInfo
    public const string MX_DELTA_WIDTH_ATT = "width";
    public const string MX_DELTA_X_ATT = "x";
    public const string MX_DELTA_Y_ATT = "y";

    /// <summary>
    /// Font style flags are full words except "under" and "strike", which are shortened.
    /// </summary>
    public const string MX_DELTA_BOLD_ATT = "bold";
    public const string MX_DELTA_ITALIC_ATT = "italic";
    public const string MX_DELTA_UNDERLINE_ATT = "under";
    public const string MX_DELTA_STRIKEOUT_ATT = "strike";
    public const string MX_DELTA_OUTLINE_ATT = "outline";
    public const string MX_DELTA_SHADOW_ATT = "shadow";

    public const string MX_DELTA_PALETTE_IDX_ATT = "palidx";
    public const string MX_DELTA_CHAR_SET_ATT = "charset";

    public const string MX_DELTA_FONT_ELEM = "dlFont";
    public const string MX_DELTA_FONT_LIST = "dlFonts";
    public const string MX_DELTA_VAL_FMT_ELEM = "dlVFmt";
    public const string MX_DELTA_VAL_FMT_LIST = "dlVFmts";

    // Window and panes
    public const string MX_DELTA_WINDOWINFO_ELEM = "dlWindowInfo";

    /// <summary>
    /// Extents combine "max" or "min" with "r" or "c", for example "maxr" and "minc".
    /// </summary>
    public const string MX_DELTA_MAXROW_ATT = "maxr";
    public const string MX_DELTA_MAXCOL_ATT = "maxc";
    public const string MX_DELTA_MINROW_ATT = "minr";
    public const string MX_DELTA_MINCOL_ATT = "minc";

    /// <summary>
    /// These values carry a "frz" prefix that the constant names leave out, for example
    /// MX_DELTA_COL1_ATT is "frzcol1".
    /// </summary>
    public const string MX_DELTA_COL1_ATT = "frzcol1";
    public const string MX_DELTA_COLS_ATT = "frzcols";
    public const string MX_DELTA_ROW1_ATT = "frzrow1";
    public const string MX_DELTA_ROWS_ATT = "frzrows";

    // Print info
    public const string MX_DELTA_PRINTINFO_ELEM = "dlPrintInfo";

    public const string MX_DELTA_LANDSCAPE_ATT = "landscape";
    public const string MX_DELTA_PAPERSIZE_ATT = "papersize";
    /// <summary>
    /// Each margin is one letter followed by "margin": t, b, l and r here, and h and f in the next
    /// two constants.
    /// </summary>
    public const string MX_DELTA_TMARGIN_ATT = "tmargin";
    public const string MX_DELTA_BMARGIN_ATT = "bmargin";
    public const string MX_DELTA_LMARGIN_ATT = "lmargin";
    public const string MX_DELTA_RMARGIN_ATT = "rmargin";
    public const string MX_DELTA_HMARGIN_ATT = "hmargin";
    public const string MX_DELTA_FMARGIN_ATT = "fmargin";
    public const string MX_DELTA_SCALE_ATT = "scale";
    public const string MX_DELTA_PAGE_START_ATT = "pagestart";
    /// <summary>
    /// The fit attributes are abbreviated as "fwid" and "fhgt", while MX_DELTA_FIT_TO_PAGE_ATT is
    /// "fit2page" with a digit.
    /// </summary>
    public const string MX_DELTA_FIT_WIDTH_ATT = "fwid";
    public const string MX_DELTA_FIT_HEIGHT_ATT = "fhgt";
    public const string MX_DELTA_RES_ATT = "res";
    public const string MX_DELTA_VRES_ATT = "vres";
    public const string MX_DELTA_COPIES_ATT = "copies";
    public const string MX_DELTA_FIT_TO_PAGE_ATT = "fit2page";
    public const string MX_DELTA_AUTO_PAGE_START_ATT = "autostart";
    public const string MX_DELTA_CENTER_HORIZ_ATT = "hcent";
    public const string MX_DELTA_CENTER_VERT_ATT = "vcent";
    public const string MX_DELTA_GRID_LINES_ATT = "gridlines";
    public const string MX_DELTA_NO_COLOR_ATT = "nocolor";
    public const string MX_DELTA_ROW_HEADING_ATT = "rhead";
    public const string MX_DELTA_COLUMN_HEADING_ATT = "chead";
    public const string MX_DELTA_LEFT_TO_RIGHT_ATT = "l2r";
    public const string MX_DELTA_NEW_ATT = "new";
    public const string MX_DELTA_HEADER_ATT = "header";
    public const string MX_DELTA_FOOTER_ATT = "footer";

    /// <summary>
    /// The element "dlColBreaks" shortens Column, while its constant spells it out. Each break list
    /// has its own element and a separate per-break attribute name.
    /// </summary>
    public const string MX_DELTA_COLUMN_BREAKS_ELEM = "dlColBreaks";
    public const string MX_DELTA_ROW_BREAKS_ELEM = "dlRowBreaks";
    public const string MX_DELTA_COL_BREAK_ATT = "colbreak";
    public const string MX_DELTA_ROW_BREAK_ATT = "rowbreak";

    public const string MX_DELTA_TAGS_ATT = "tags";

    // Comment info
    public const string MX_DELTA_CMTTYPE_ATT = "type";

    #endregion

    #region Header constants

    /// <summary>
    /// Header element names go back to the "mx" prefix used by the return and book elements.
    /// </summary>
    public const string MX_HEADER_RETURN_ELEM = "mxReturnHeader";
    public const string MX_HEADER_BOOK_ELEM = "mxBookHeader";
    public const string MX_HEADER_USER_ELEM = "mxReturnUser";
    public const string MX_HEADER_AUDIT_ELEM = "mxAudit";

    public const string MX_HEADER_ACTION_ATT = "action";
    public const string MX_HEADER_TIME_ATT = "time";
    public const string MX_HEADER_YEAR_ATT = "year";
    public const string MX_HEADER_RETID_ATT = "retid";
    public const string MX_HEADER_INTERNAL_ATT = "internal";
    public const string MX_HEADER_STRIPPED_ATT = "stripped";
    public const string MX_HEADER_TCREATED_ATT = "created";
    /// <summary>
    /// "saved" is also the value of MX_BOOK_SAVED_ATT, even though the two constants live in
    /// different groups.
    /// </summary>
    public const string MX_HEADER_TSAVED_ATT = "saved";
    public const string MX_HEADER_INDEX_ATT = "idx";
    public const string MX_HEADER_USERNAME_ATT = "username";
    public const string MX_HEADER_USERID_ATT = "userid";
    public const string MX_HEADER_USER_ATT = "user";
    public const string MX_HEADER_LOGIN_ATT = "login";
    public const string MX_HEADER_COMPUTER_ATT = "computer";
    public const string MX_HEADER_ROLLED_ATT = "rolled";
    /// <summary>
    /// The MX version attribute is just "mx", which matches the element prefix letters.
    /// </summary>
    public const string MX_HEADER_MXVER_ATT = "mx";

    #endregion

    #region List constants

    /// <summary>
    /// The list element uses the "dl" prefix, but its attributes are full camelCase words, and
    /// "statementID" ends in an upper-case ID.
    /// </summary>
    public const string MX_LIST_ELEM = "dlList";
    public const string MX_LIST_DESC_ATTR = "description";
    public const string MX_LIST_TITLE_ATTR = "title";
    public const string MX_LIST_PRINTABLE_ATTR = "printable";
    public const string MX_LIST_STMT_ID_ATTR = "statementID";
    public const string MX_LIST_TEXT_ATTR = "textList";

    #endregion

    #region Tag constants

    // Tags
    public const string MX_TAG_OVERRIDE = "CELL_STATE_OVERRIDE";
    /// <summary>
    /// Tag constants are values rather than XML names, written in upper case with underscores.
    /// MX_TAG_OVERRIDE carries the longer string "CELL_STATE_OVERRIDE".
    /// </summary>
    public const string MX_TAG_ESTIMATED = "ESTIMATED";

    #endregion
  }
}
