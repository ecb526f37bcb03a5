/*
 * Builds the runtime's table of formula functions. Each registration pairs a numeric id with a
 * name and the object that evaluates it, and a second table says how selected ids are printed back
 * as formula text. Construction runs Initialize, which fills both tables, then PostInitialize,
 * which in regression-test mode swaps the NOW and TODAY evaluators for ones built with true.
 * UnparseInfo answers printing questions by id: it returns a preset operator, list, indexer or
 * call form where one was set, and otherwise builds a function-call form from the id's name and
 * stores it for later calls. Callers get an instance from the shared Default, built with
 * regression mode off, or from Create, which builds a new one each time.
 */
namespace Sollavo.Runtime.Calculation.Functions
{
    using System.Collections.Generic;
    using Array;
    using Calculation.Unparser;
    using FunctionSupport;

    /// <summary>
    /// Registers its functions with the base library through Add and answers unparse lookups from
    /// its own dictionary. The constant passed to the base constructor is the same for every
    /// instance. The constructor is private, so every library comes from Default or Create and has
    /// already run both initialization steps before anyone can use it.
    /// </summary>
    public class FunctionLibrary : FunctionLibraryBase
    {
        /// <summary>
        /// Keyed by function id. Initialize fills it with the preset print forms, and UnparseInfo
        /// also writes into it, storing the call form it builds for any id looked up without a
        /// preset. The dictionary therefore grows as new ids are printed. Once an entry is present,
        /// it is returned unchanged on every later lookup for that id.
        /// </summary>
        private readonly Dictionary<int, IFunctionUnparseInfo> _unparseExceptions =
            new Dictionary<int, IFunctionUnparseInfo>();

        /// <summary>
        /// The order matters: Initialize must run before PostInitialize, because PostInitialize
        /// finds NOW and TODAY by name and that only works once Initialize has registered them.
        /// With the default of false, the evaluators from Initialize are left in place, which is
        /// how Default is built.
        /// </summary>
        private FunctionLibrary(bool regressionTestMode = false) : base(1)
        {
            Initialize();
            PostInitialize(regressionTestMode);
        }

        /// <summary>
        /// Returns the print form for a function id. UnparseInfo(1011) finds the preset infix "^"
        /// entry and returns it without consulting the name table. UnparseInfo(4) has no preset, so
        /// the first call asks the base library for the name of id 4 (registered as SUM below),
        /// wraps it in a function-call form and stores it; the next call returns that same stored
        /// object.
        /// </summary>
        public override IFunctionUnparseInfo UnparseInfo(int functionId)
        {
            if (!_unparseExceptions.TryGetValue(functionId, out var info))
            {
                // Only reached for ids with no entry yet. The form built here depends on the name
                // the base library holds for the id, so each id pays for the name lookup once per
                // library instance.
                info = FunctionUnparseInfoFactory.CreateFunctionCallUnparseInfo(GetFunctionName(functionId, true));
                // This line runs only when TryGetValue found nothing, so the presets set in
                // Initialize are never overwritten by a generated call form.
                _unparseExceptions[functionId] = info;
            }

            return info;
        }

        /// <summary>
        /// Builds a fresh library on every call, unlike the shared Default. Pass true to get the
        /// NOW and TODAY variants installed by PostInitialize. Each instance has its own unparse
        /// dictionary, so cached print forms aren't shared between libraries made here.
        /// </summary>
        public static IFunctionLibrary Create(bool regressionTestMode) {
            return new FunctionLibrary(regressionTestMode);
        }

        /// <summary>
        /// Fills both tables in one pass. The Add calls, grouped by blank lines, register an id, a
        /// name and an evaluator with the base library, and the assignments at the end set the
        /// preset print forms. The preset keys all fall in the range 1000 to 1029, and each matches
        /// an id registered above. Ids without a preset get the function-call form from
        /// UnparseInfo, including several above 1000 such as ACONCAT, BASE32, HASH and the EFXVAL
        /// group.
        /// </summary>
        private void Initialize()
        {
						// Each line gives the base library an id, the name it is known by and a
						// new evaluator instance. UnparseInfo and PostInitialize later reach these
						// entries by id or by name. Changing an id here therefore also means
						// changing any preset keyed on it at the end of this method.
						Add(428, "A", new RuntimeFunctionA());
						Add(468, "AAVERAGE", new RuntimeFunctionAaverage());
						Add(426, "ACOL", new RuntimeFunctionAcol());
						Add(441, "ACOLNAME", new RuntimeFunctionAcolname(false));
						Add(388, "ACOLS", new RuntimeFunctionAcols());
						Add(1030, "ACONCAT", new RuntimeFunctionAconcat());
						Add(402, "ACOUNT", new RuntimeFunctionAcount());
						Add(434, "ADDROWS", new RuntimeFunctionAddrows());
						Add(465, "AFIND", new RuntimeFunctionAfind());
						Add(412, "AFIRST", new RuntimeFunctionAfirst());
						Add(470, "AHAVERAGE", new RuntimeFunctionAhaverage());
						Add(379, "AHCONCAT", new RuntimeFunctionAhconcat());
						Add(424, "AHCONST", new RuntimeFunctionAhconst());
						Add(404, "AHCOUNT", new RuntimeFunctionAhcount());
						Add(414, "AHFIRST", new RuntimeFunctionAhfirst());
						Add(417, "AHLAST", new RuntimeFunctionAhlast());
						Add(407, "AHMAX", new RuntimeFunctionAhmax());
						Add(420, "AHMID", new RuntimeFunctionAhmid());
						Add(410, "AHMIN", new RuntimeFunctionAhmin());
						Add(422, "AHRANGE", new RuntimeFunctionAhrange());
						Add(401, "AHSUM", new RuntimeFunctionAhsum());
						Add(1039, "AHVER", new RuntimeFunctionAhver());
						Add(464, "AKEY", new RuntimeFunctionAkey());
						Add(462, "AKEYS", new RuntimeFunctionAkeys());
						Add(415, "ALAST", new RuntimeFunctionAlast());
						Add(405, "AMAX", new RuntimeFunctionAmax());
						Add(418, "AMID", new RuntimeFunctionAmid());
						Add(408, "AMIN", new RuntimeFunctionAmin());
						Add(503, "ANE", new RuntimeFunctionAne());
						Add(463, "ANUM", new RuntimeFunctionAnum());
						Add(461, "ANUMS", new RuntimeFunctionAnums());
						Add(386, "APICK", new RuntimeFunctionApick());
						Add(534, "ARELATE", new RuntimeFunctionArelate());
						Add(472, "ARENAME", new RuntimeFunctionArename());
						Add(504, "AREPLACE", new RuntimeFunctionAreplace());
						Add(425, "AROW", new RuntimeFunctionArow());
						Add(387, "AROWS", new RuntimeFunctionArows());
						Add(358, "ARR", new RuntimeFunctionArr());
						Add(440, "ARRCREATE", new RuntimeFunctionArrcreate());
						Add(467, "ARRLNK", new RuntimeFunctionArrlnk());
						Add(515, "ARRLOAD", new RuntimeFunctionArrload());
						Add(506, "ARRSYNC", new RuntimeFunctionArrsync());
						Add(512, "ARUNNING", new RuntimeFunctionArunning());
						Add(389, "ASIZE", new RuntimeFunctionAsize());
						Add(498, "ASO", new RuntimeFunctionAso());
						Add(399, "ASUM", new RuntimeFunctionAsum());
						Add(411, "ATRANSPOSE", new RuntimeFunctionAtranspose());
						Add(505, "ATRIM", new RuntimeFunctionAtrim());
						Add(469, "AVAVERAGE", new RuntimeFunctionAvaverage());
						Add(378, "AVCONCAT", new RuntimeFunctionAvconcat());
						Add(423, "AVCONST", new RuntimeFunctionAvconst());
						Add(403, "AVCOUNT", new RuntimeFunctionAvcount());
						Add(485, "AVCOUNTG", new RuntimeFunctionAvcountg());
						Add(530, "AVCOUNTGR", new RuntimeFunctionAvcountgr());
						Add(513, "AVER", new RuntimeFunctionAver());
						Add(382, "AVFILTER", new RuntimeFunctionAvfilter());
						Add(384, "AVFILTERI", new RuntimeFunctionAvfilteri());
						Add(541, "AVFILTERIOR", new RuntimeFunctionAvfilterior());
						Add(540, "AVFILTEROR", new RuntimeFunctionAvfilteror());
						Add(413, "AVFIRST", new RuntimeFunctionAvfirst());
						Add(476, "AVFIRSTG", new RuntimeFunctionAvfirstg());
						Add(527, "AVFIRSTGR", new RuntimeFunctionAvfirstgr());
						Add(474, "AVGROUP", new RuntimeFunctionAvgroup());
						Add(489, "AVGROUPBY", new RuntimeFunctionAvgroupby());
						Add(416, "AVLAST", new RuntimeFunctionAvlast());
						Add(406, "AVMAX", new RuntimeFunctionAvmax());
						Add(484, "AVMAXG", new RuntimeFunctionAvmaxg());
						Add(529, "AVMAXGR", new RuntimeFunctionAvmaxgr());
						Add(419, "AVMID", new RuntimeFunctionAvmid());
						Add(409, "AVMIN", new RuntimeFunctionAvmin());
						Add(483, "AVMING", new RuntimeFunctionAvming());
						Add(528, "AVMINGR", new RuntimeFunctionAvmingr());
						Add(421, "AVRANGE", new RuntimeFunctionAvrange());
						Add(490, "AVREPEAT", new RuntimeFunctionAvrepeat());
						Add(380, "AVSELECT", new RuntimeFunctionAvselect());
						Add(442, "AVSORT", new RuntimeFunctionAvsort());
						Add(368, "AVSORTI", new RuntimeFunctionAvsorti());
						Add(374, "AVSORTUNIQUE", new RuntimeFunctionAvsortunique());
						Add(376, "AVSORTUNIQUEI", new RuntimeFunctionAvsortuniquei());
						Add(400, "AVSUM", new RuntimeFunctionAvsum());
						Add(475, "AVSUMG", new RuntimeFunctionAvsumg());
						Add(502, "AVSUMG2D", new RuntimeFunctionAvsumg2d());
						Add(526, "AVSUMGR", new RuntimeFunctionAvsumgr());
						Add(370, "AVUNIQUE", new RuntimeFunctionAvunique());
						Add(372, "AVUNIQUEI", new RuntimeFunctionAvuniquei());
						Add(1038, "AVVER", new RuntimeFunctionAvver());
						Add(507, "AWBGET", new RuntimeFunctionAwbget());
						Add(359, "IDX", new RuntimeFunctionIdx());
						Add(525, "ISARRAY", new RuntimeFunctionIsarray());
						Add(392, "REFLECT", new RuntimeFunctionReflect());
						Add(427, "SHOWARRAY", new RuntimeFunctionShowarray());
						Add(431, "XA", new RuntimeFunctionXa());
						Add(443, "XACOL", new RuntimeFunctionXacol());
						Add(444, "XACURCOL", new RuntimeFunctionXacurcol());
						Add(445, "XACURROW", new RuntimeFunctionXacurrow());
						Add(433, "XAFILTERI", new RuntimeFunctionXafilteri());
						Add(432, "XASUM", new RuntimeFunctionXasum());
						Add(1102, "AGUID", new RuntimeFunctionAguid());

						Add(24, "ABS", new RuntimeFunctionAbs());
						Add(1100, "BASE32", new RuntimeFunctionBase32());
						Add(99, "ACOS", new RuntimeFunctionAcos());
						Add(233, "ACOSH", new RuntimeFunctionAcosh());
						// Id 1000 is also keyed in the presets below with infix "+". This entry is
						// printed through that form rather than as a call named "Add". The same
						// pairing holds for Subtract, Multiply, Divide and Negate in this group.
						Add(1000, "Add", new RuntimeFunctionAdd());
						Add(98, "ASIN", new RuntimeFunctionAsin());
						Add(232, "ASINH", new RuntimeFunctionAsinh());
						Add(18, "ATAN", new RuntimeFunctionAtan());
						Add(97, "ATAN2", new RuntimeFunctionAtan2());
						Add(234, "ATANH", new RuntimeFunctionAtanh());
						Add(288, "CEILING", new RuntimeFunctionCeiling());
						Add(16, "COS", new RuntimeFunctionCos());
						Add(230, "COSH", new RuntimeFunctionCosh());
						Add(346, "COUNTIF", new RuntimeFunctionCountif());
						Add(1025, "DEFINESLICE", new RuntimeFunctionDefineslice());
						Add(1003, "Divide", new RuntimeFunctionDivide());
						Add(279, "EVEN", new RuntimeFunctionEven());
						Add(21, "EXP", new RuntimeFunctionExp());
						Add(184, "FACT", new RuntimeFunctionFact());
						Add(285, "FLOOR", new RuntimeFunctionFloor());
						Add(1024, "INDEXER", new RuntimeFunctionIndexer());
						Add(25, "INT", new RuntimeFunctionInt());
						Add(22, "LN", new RuntimeFunctionLn());
						Add(109, "LOG", new RuntimeFunctionLog());
						Add(23, "LOG10", new RuntimeFunctionLog10());
						Add(39, "MOD", new RuntimeFunctionMod());
						Add(1002, "Multiply", new RuntimeFunctionMultiply());
						Add(473, "NE", new RuntimeFunctionNe());
						Add(1013, "Negate", new RuntimeFunctionNegate());
						Add(446, "NZ", new RuntimeFunctionNz());
						Add(298, "ODD", new RuntimeFunctionOdd());
						Add(19, "PI", new RuntimeFunctionPi());
						Add(183, "PRODUCT", new RuntimeFunctionProduct());
						Add(63, "RAND", new RuntimeFunctionRand());
						Add(27, "ROUND", new RuntimeFunctionRound());
						Add(213, "ROUNDDOWN", new RuntimeFunctionRounddown());
						Add(532, "SB", new RuntimeFunctionSb());
						Add(26, "SIGN", new RuntimeFunctionSign());
						Add(15, "SIN", new RuntimeFunctionSin());
						Add(229, "SINH", new RuntimeFunctionSinh());
						Add(20, "SQRT", new RuntimeFunctionSqrt());
						Add(1001, "Subtract", new RuntimeFunctionSubtract());
						Add(4, "SUM", new RuntimeFunctionSum());
						Add(345, "SUMIF", new RuntimeFunctionSumif());
						Add(228, "SUMPRODUCT", new RuntimeFunctionSumproduct());
						Add(321, "SUMSQ", new RuntimeFunctionSumsq());
						Add(17, "TAN", new RuntimeFunctionTan());
						Add(231, "TANH", new RuntimeFunctionTanh());
						Add(197, "TRUNC", new RuntimeFunctionTrunc());
						Add(1016, "UnaryPlus", new RuntimeFunctionUnaryplus());

						Add(494, "ACTIVEWB", new RuntimeFunctionActivewb());
						Add(214, "ASC", new RuntimeFunctionAsc());
						Add(125, "CELL", new RuntimeFunctionCell());
						Add(111, "CHAR", new RuntimeFunctionChar());
						Add(356, "CHUNK", new RuntimeFunctionChunk());
						Add(162, "CLEAN", new RuntimeFunctionClean());
						Add(121, "CODE", new RuntimeFunctionCode());
						Add(357, "CONCAT", new RuntimeFunctionConcat());
						Add(336, "CONCATENATE", new RuntimeFunctionConcatenate());
						Add(447, "DATEADIF", new RuntimeFunctionDateadif());
						Add(449, "DATEPLUS", new RuntimeFunctionDateplus());
						Add(215, "DBCS", new RuntimeFunctionDbcs());
						Add(13, "DOLLAR", new RuntimeFunctionDollar());
						Add(471, "DOSNAME", new RuntimeFunctionDosname());
						Add(514, "EFXVAL", new RuntimeFunctionEfxval());
						Add(1035, "EFXVALCLOSE", new RuntimeFunctionEfxvalclose());
						Add(1032, "EFXVALEND", new RuntimeFunctionEfxvalend());
						Add(1036, "EFXVALFRIEND", new RuntimeFunctionEfxvalfriend());
						Add(1033, "EFXVALINSERT", new RuntimeFunctionEfxvalinsert());
						Add(1034, "EFXVALOPEN", new RuntimeFunctionEfxvalopen());
						Add(1031, "EFXVALSTART", new RuntimeFunctionEfxvalstart());
						Add(117, "EXACT", new RuntimeFunctionExact());
						Add(352, "EXCL", new RuntimeFunctionExcl());
						Add(124, "FIND", new RuntimeFunctionFind());
						Add(205, "FINDB", new RuntimeFunctionFindb());
						Add(355, "FIXLEN", new RuntimeFunctionFixlen());
						Add(429, "GETFORMULA", new RuntimeFunctionGetformula());
						Add(351, "INCL", new RuntimeFunctionIncl());
						Add(364, "INSTANCES", new RuntimeFunctionInstances());
						Add(115, "LEFT", new RuntimeFunctionLeft());
						Add(208, "LEFTB", new RuntimeFunctionLeftb());
						Add(32, "LEN", new RuntimeFunctionLen());
						Add(211, "LENB", new RuntimeFunctionLenb());
						Add(354, "LNK", new RuntimeFunctionLnk());
						Add(112, "LOWER", new RuntimeFunctionLower());
						Add(536, "MASTERNAME", new RuntimeFunctionMastername());
						Add(496, "MASTERWB", new RuntimeFunctionMasterwb());
						Add(31, "MID", new RuntimeFunctionMid());
						Add(210, "MIDB", new RuntimeFunctionMidb());
						Add(365, "OCCURNUM", new RuntimeFunctionOccurnum());
						Add(1028, "Paren", new RuntimeFunctionParen());
						Add(495, "PREVIOUSWB", new RuntimeFunctionPreviouswb());
						Add(114, "PROPER", new RuntimeFunctionProper());
						Add(119, "REPLACE", new RuntimeFunctionReplace());
						Add(207, "REPLACEB", new RuntimeFunctionReplaceb());
						Add(30, "REPT", new RuntimeFunctionRept());
						Add(116, "RIGHT", new RuntimeFunctionRight());
						Add(209, "RIGHTB", new RuntimeFunctionRightb());
						Add(82, "SEARCH", new RuntimeFunctionSearch());
						Add(206, "SEARCHB", new RuntimeFunctionSearchb());
						Add(362, "SEARCHREV", new RuntimeFunctionSearchrev());
						Add(481, "SHEETGET", new RuntimeFunctionSheetget());
						Add(451, "SHEETNAME", new RuntimeFunctionSheetname());
						Add(120, "SUBSTITUTE", new RuntimeFunctionSubstitute());
						Add(130, "T", new RuntimeFunctionT());
						Add(535, "TABLENAME", new RuntimeFunctionTablename());
						Add(48, "TEXT", new RuntimeFunctionText());
						Add(118, "TRIM", new RuntimeFunctionTrim());
						Add(113, "UPPER", new RuntimeFunctionUpper());
						Add(204, "USDOLLAR", new RuntimeFunctionUsdollar());
						Add(492, "USERLINK", new RuntimeFunctionUserlink());
						Add(493, "USERLIST", new RuntimeFunctionUserlist());
						Add(520, "VALIDATE", new RuntimeFunctionValidate());
						Add(519, "VALIDATORNAME", new RuntimeFunctionValidatorname());
						Add(33, "VALUE", new RuntimeFunctionValue());
						Add(353, "VER", new RuntimeFunctionVer());
						Add(497, "WASACTIVE", new RuntimeFunctionWasactive());
						Add(500, "WATERMARK", new RuntimeFunctionWatermark());
						Add(482, "WBCOUNT", new RuntimeFunctionWbcount());
						Add(450, "WBGET", new RuntimeFunctionWbget());

						Add(219, "ADDRESS", new RuntimeFunctionAddress());
						Add(100, "CHOOSE", new RuntimeFunctionChoose());
						Add(77, "COLUMNS", new RuntimeFunctionColumns());
						Add(101, "HLOOKUP", new RuntimeFunctionHlookup());
						Add(29, "INDEX", new RuntimeFunctionIndex());
						Add(148, "INDIRECT", new RuntimeFunctionIndirect());
						Add(28, "LOOKUP", new RuntimeFunctionLookup());
						Add(64, "MATCH", new RuntimeFunctionMatch());
						Add(78, "OFFSET", new RuntimeFunctionOffset());
						Add(76, "ROWS", new RuntimeFunctionRows());

						Add(36, "AND", new RuntimeFunctionAnd());
						Add(1, "IF", new RuntimeFunctionIf());
						Add(38, "NOT", new RuntimeFunctionNot());
						Add(37, "OR", new RuntimeFunctionOr());
						Add(542, "EMPTYIF", new RuntimeFunctionEmptyIf());

						// Every id in this group has a preset below, so none of them is printed
						// under the name given here. CallLambda is the one whose preset is still a
						// function-call form, and that form is built from the factory argument
						// below rather than from this registered name.
						Add(1019, "ApplyLambda", new RuntimeFunctionApplylambda());
						Add(1023, "ApplyMatch", new RuntimeFunctionApplymatch());
						Add(1020, "CallLambda", new RuntimeFunctionCalllambda());
						Add(1029, "GetProperty", new RuntimeFunctionGetproperty());
						Add(1021, "MatchExpression", new RuntimeFunctionMatchexpression());
						Add(1026, "TypeCast", new RuntimeFunctionTypecast());
						Add(1022, "TypeCode", new RuntimeFunctionTypecode());
						Add(1027, "TypeTest", new RuntimeFunctionTypetest());

						Add(439, "ASCME", new RuntimeFunctionAscme());
						Add(9, "COLUMN", new RuntimeFunctionColumn());
						Add(448, "DEACC", new RuntimeFunctionDeacc());
						Add(8, "ROW", new RuntimeFunctionRow());

						Add(5, "AVERAGE", new RuntimeFunctionAverage());
						Add(0, "COUNT", new RuntimeFunctionCount());
						Add(169, "COUNTA", new RuntimeFunctionCounta());
						Add(7, "MAX", new RuntimeFunctionMax());
						Add(6, "MIN", new RuntimeFunctionMin());
						Add(12, "STDEV", new RuntimeFunctionStdev());

						Add(393, "BARCODE", new RuntimeFunctionBarcode());
						Add(430, "BUTTON", new RuntimeFunctionButton());
						Add(517, "GRAPHIC", new RuntimeFunctionGraphic());

						Add(150, "CALL", new RuntimeFunctionCall());
						Add(453, "COLUMNWIDTH", new RuntimeFunctionColumnwidth());
						Add(363, "GENEVENT", new RuntimeFunctionGenevent());
						Add(349, "HIDECOL", new RuntimeFunctionHidecol());
						Add(350, "HIDEROW", new RuntimeFunctionHiderow());
						Add(1018, "List", new RuntimeFunctionList());
						Add(348, "LOCKIF", new RuntimeFunctionLockif());
						Add(255, "MACRO", new RuntimeFunctionMacro());
						Add(537, "MAKEKEY", new RuntimeFunctionMakekey());
						Add(267, "REGISTER.ID", new RuntimeFunctionRegister_id());
						Add(454, "ROWHEIGHT", new RuntimeFunctionRowheight());

						Add(438, "CKDGT", new RuntimeFunctionCkdgt());
						Add(1004, "ConcatOp", new RuntimeFunctionConcatop());
						Add(1009, "Equal", new RuntimeFunctionEqual());
						Add(1037, "ExternFunc", new RuntimeFunctionExternfunc());
						Add(35, "FALSE", new RuntimeFunctionFalse());
						Add(14, "FIXED", new RuntimeFunctionFixed());
						Add(1005, "GreaterThan", new RuntimeFunctionGreaterthan());
						Add(1006, "GreaterThanOrEqual", new RuntimeFunctionGreaterthanorequal());
						Add(1040, "HASH", new RuntimeFunctionHash());
						Add(1015, "Intersect", new RuntimeFunctionIntersect());
						Add(1007, "LessThan", new RuntimeFunctionLessthan());
						Add(1008, "LessThanOrEqual", new RuntimeFunctionLessthanorequal());
						Add(1010, "NotEqual", new RuntimeFunctionNotequal());
						Add(1012, "Percent", new RuntimeFunctionPercent());
						Add(1011, "Power", new RuntimeFunctionPower());
						Add(1014, "Range", new RuntimeFunctionRange());
						Add(1017, "Region", new RuntimeFunctionRegion());
						Add(212, "ROUNDUP", new RuntimeFunctionRoundup());
						Add(193, "STDEVP", new RuntimeFunctionStdevp());
						Add(34, "TRUE", new RuntimeFunctionTrue());
						Add(46, "VAR", new RuntimeFunctionVar());
						Add(194, "VARP", new RuntimeFunctionVarp());
						Add(102, "VLOOKUP", new RuntimeFunctionVlookup());
						Add(366, "VSORT", new RuntimeFunctionVsort());

						Add(65, "DATE", new RuntimeFunctionDate());
						Add(140, "DATEVALUE", new RuntimeFunctionDatevalue());
						Add(67, "DAY", new RuntimeFunctionDay());
						Add(220, "DAYS360", new RuntimeFunctionDays360());
						Add(71, "HOUR", new RuntimeFunctionHour());
						Add(72, "MINUTE", new RuntimeFunctionMinute());
						Add(68, "MONTH", new RuntimeFunctionMonth());
						// Registered with false for normal runs. In regression-test mode,
						// PostInitialize replaces this definition with an instance built with
						// true, finding it by the name "NOW". That lookup depends on this name
						// string staying as PostInitialize expects.
						Add(74, "NOW", new RuntimeFunctionNow(false));
						Add(73, "SECOND", new RuntimeFunctionSecond());
						Add(66, "TIME", new RuntimeFunctionTime());
						Add(141, "TIMEVALUE", new RuntimeFunctionTimevalue());
						// Same arrangement as NOW: the false instance stays in normal mode, and
						// PostInitialize replaces it by looking up the name "TODAY".
						Add(221, "TODAY", new RuntimeFunctionToday(false));
						Add(70, "WEEKDAY", new RuntimeFunctionWeekday());
						Add(69, "YEAR", new RuntimeFunctionYear());

						Add(247, "DB", new RuntimeFunctionDb());
						Add(144, "DDB", new RuntimeFunctionDdb());
						Add(57, "FV", new RuntimeFunctionFv());
						Add(167, "IPMT", new RuntimeFunctionIpmt());
						Add(62, "IRR", new RuntimeFunctionIrr());
						Add(61, "MIRR", new RuntimeFunctionMirr());
						Add(58, "NPER", new RuntimeFunctionNper());
						Add(11, "NPV", new RuntimeFunctionNpv());
						Add(59, "PMT", new RuntimeFunctionPmt());
						Add(168, "PPMT", new RuntimeFunctionPpmt());
						Add(56, "PV", new RuntimeFunctionPv());
						Add(60, "RATE", new RuntimeFunctionRate());
						Add(142, "SLN", new RuntimeFunctionSln());
						Add(143, "SYD", new RuntimeFunctionSyd());
						Add(222, "VDB", new RuntimeFunctionVdb());

						Add(524, "ENVVAR", new RuntimeFunctionEnvvar());
						Add(261, "ERROR.TYPE", new RuntimeFunctionError_type());
						Add(522, "FORMVAR", new RuntimeFunctionFormvar());
						Add(511, "HASMXVER", new RuntimeFunctionHasmxver());
						Add(129, "ISBLANK", new RuntimeFunctionIsblank());
						Add(126, "ISERR", new RuntimeFunctionIserr());
						Add(3, "ISERROR", new RuntimeFunctionIserror());
						Add(452, "ISEXCEL", new RuntimeFunctionIsexcel());
						Add(198, "ISLOGICAL", new RuntimeFunctionIslogical());
						Add(2, "ISNA", new RuntimeFunctionIsna());
						Add(190, "ISNONTEXT", new RuntimeFunctionIsnontext());
						Add(128, "ISNUMBER", new RuntimeFunctionIsnumber());
						Add(105, "ISREF", new RuntimeFunctionIsref());
						Add(127, "ISTEXT", new RuntimeFunctionIstext());
						Add(131, "N", new RuntimeFunctionN());
						Add(10, "NA", new RuntimeFunctionNa());
						Add(523, "RETURNVAR", new RuntimeFunctionReturnvar());
						Add(501, "SYSTEMINFO", new RuntimeFunctionSysteminfo());
						Add(86, "TYPE", new RuntimeFunctionType());
						Add(533, "FEEDBACK", new RuntimeFunctionFeedback());
						Add(466, "FIREMACRO", new RuntimeFunctionFiremacro());
						Add(491, "LOADWB", new RuntimeFunctionLoadwb());
						Add(455, "MAADDROWS", new RuntimeFunctionMaaddrows());
						Add(479, "MADDCOLS", new RuntimeFunctionMaddcols());
						Add(531, "MADDRECORDS", new RuntimeFunctionMaddrecords());
						Add(477, "MADDROWS", new RuntimeFunctionMaddrows());
						Add(456, "MADELROWS", new RuntimeFunctionMadelrows());
						Add(460, "MASET", new RuntimeFunctionMaset());
						Add(499, "MASETCOL", new RuntimeFunctionMasetcol());
						Add(457, "MCOPY", new RuntimeFunctionMcopy());
						Add(480, "MDELCOLS", new RuntimeFunctionMdelcols());
						Add(539, "MDELRECORDS", new RuntimeFunctionMdelrecords());
						Add(478, "MDELROWS", new RuntimeFunctionMdelrows());
						Add(508, "MDIALOG", new RuntimeFunctionMdialog());
						Add(510, "MEND", new RuntimeFunctionMend());
						Add(486, "MFIRE", new RuntimeFunctionMfire());
						Add(521, "MGENEVENT", new RuntimeFunctionMgenevent());
						Add(487, "MLOADWB", new RuntimeFunctionMloadwb());
						Add(459, "MSELECTEDCOL", new RuntimeFunctionMselectedcol());
						Add(538, "MSELECTEDREC", new RuntimeFunctionMselectedrec());
						Add(458, "MSELECTEDROW", new RuntimeFunctionMselectedrow());
						Add(516, "MSETFORMULA", new RuntimeFunctionMsetformula());
						Add(509, "MSKIP", new RuntimeFunctionMskip());
						Add(488, "MUNLOADWB", new RuntimeFunctionMunloadwb());
						Add(518, "MUSERENTRY", new RuntimeFunctionMuserentry());

						Add(396, "RE_GREP", new RuntimeFunctionRe_grep());
						Add(394, "RE_MATCH", new RuntimeFunctionRe_match());
						Add(397, "RE_MERGE", new RuntimeFunctionRe_merge());
						Add(395, "RE_SEARCH", new RuntimeFunctionRe_search());
						Add(398, "RE_SPLIT", new RuntimeFunctionRe_split());


            // Unparse Exceptions
            _unparseExceptions[1000] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("+");
            // DEFINESLICE (1025) is registered under an uppercase name but, like the operator ids,
            // gets an infix form with "..". It therefore does not go through the call-form path in
            // UnparseInfo.
            _unparseExceptions[1025] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("..");
            _unparseExceptions[1003] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("/");
            // INDEXER (1024) is the only id given an indexer form.
            _unparseExceptions[1024] = FunctionUnparseInfoFactory.CreateIndexerUnparseInfo("");
            _unparseExceptions[1002] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("*");
            // Negate (1013) and Subtract (1001) on the next line both use "-", one as prefix and
            // one as infix. The id alone selects which form applies, as it does for "+" with
            // UnaryPlus (1016) and Add (1000).
            _unparseExceptions[1013] = FunctionUnparseInfoFactory.CreatePreFixUnparseInfo("-");
            _unparseExceptions[1001] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("-");
            _unparseExceptions[1016] = FunctionUnparseInfoFactory.CreatePreFixUnparseInfo("+");
            // Paren (1028) and List (1018) are the two ids given list forms. The strings passed
            // for them differ only in their outer characters.
            _unparseExceptions[1028] = FunctionUnparseInfoFactory.CreateListUnparseInfo("(,)");
            _unparseExceptions[1019] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("|>");
            _unparseExceptions[1023] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("??");
            // CallLambda (1020) gets a call form stored up front. UnparseInfo finds this entry and
            // never builds one from the registered name "CallLambda".
            _unparseExceptions[1020] = FunctionUnparseInfoFactory.CreateFunctionCallUnparseInfo("");
            _unparseExceptions[1029] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo(".");
            _unparseExceptions[1021] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("?");
            _unparseExceptions[1026] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo(":>");
            // TypeCode (1022) and Percent (1012) are the only two ids given postfix forms.
            _unparseExceptions[1022] = FunctionUnparseInfoFactory.CreatePostFixUnparseInfo("");
            _unparseExceptions[1027] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo(":?");
            _unparseExceptions[1018] = FunctionUnparseInfoFactory.CreateListUnparseInfo("[,]");
            _unparseExceptions[1004] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("&");
            _unparseExceptions[1009] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("=");
            _unparseExceptions[1005] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo(">");
            _unparseExceptions[1006] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo(">=");
            // Intersect (1015) uses a single space as its infix symbol. Range (1014) and Region
            // (1017) use ":" and "," at the end of this list.
            _unparseExceptions[1015] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo(" ");
            _unparseExceptions[1007] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("<");
            _unparseExceptions[1008] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("<=");
            _unparseExceptions[1010] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("<>");
            _unparseExceptions[1012] = FunctionUnparseInfoFactory.CreatePostFixUnparseInfo("%");
            _unparseExceptions[1011] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo("^");
            _unparseExceptions[1014] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo(":");
            _unparseExceptions[1017] = FunctionUnparseInfoFactory.CreateInFixUnparseInfo(",");
        }

        // Regression tests displayed a difference on NOW() and TODAY()
        // in the runtime engine. We found this was due to regression test NOW() being 
        // different from runtime NOW() as expected. So divert the functions here for regression.
        private void PostInitialize(bool regressionTestMode) {
            // Normal mode keeps the evaluators from Initialize and replaces nothing, so Default
            // and Create(false) end up with the same definitions.
            if (!regressionTestMode)
                return;
            // Looks up NOW's id by the registered name and swaps in the instance built with true.
            // This needs NOW to have been registered already, which is why the constructor calls
            // Initialize first. _unparseExceptions is not touched by this replacement.
            ReplaceFunctionDefinition(GetFunctionId("NOW", true).Value, new RuntimeFunctionNow(true));
            // Same replacement for TODAY, looked up by its registered name.
            ReplaceFunctionDefinition(GetFunctionId("TODAY", true).Value, new RuntimeFunctionToday(true));
        }

        /// <summary>
        /// Shared instance built by the static initializer with regression mode off, so it keeps
        /// the NOW and TODAY evaluators built with false. Code that wants the regression variants
        /// must call Create(true) instead. Every user of this field shares its unparse dictionary,
        /// so the call forms it caches are visible to all of them.
        /// </summary>
        public static readonly IFunctionLibrary Default = new FunctionLibrary();
    }
}
