/*
 * Declares the managed side of the Windows IMultiLanguage2 COM interface for detecting a stream's
 * code page, together with the result struct and detection flag values it takes; only the
 * detection call is usable.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Logos.Utility
{
    /// <summary>
    /// Field order and types must match the native result record, because the struct is passed by
    /// reference to native code.
    /// </summary>
    internal struct DetectEncodingInfo
    {
        public uint nLangID;
        public uint nCodePage;
        public int nDocPercent;
        public int nConfidence;
    }

    internal enum MultiLanguageDetectCodePage
    {
        None = 0,
        SevenBit = 1,
        EightBit = 2,
        Dbcs = 4,
        Html = 8,
        Number = 16,
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("DCCFC164-2B38-11d2-B7EC-00C04F8F5D9A")]
    internal interface IMultiLanguage2
    {
        /// <summary>
        /// These members without parameters only hold vtable slots. An IUnknown-based interop
        /// interface binds methods by declaration order, so removing or reordering them would move
        /// DetectCodepageInIStream onto the wrong native method.
        /// </summary>
        void GetNumberOfCodePageInfo();
        void GetCodePageInfo();
        void GetFamilyCodePage();
        void EnumCodePages();
        void GetCharsetInfo();
        void IsConvertible();
        void ConvertString();
        void ConvertStringToUnicode();
        void ConvertStringFromUnicode();
        void ConvertStringReset();
        void GetRfc1766FromLcid();
        void GetLcidFromRfc1766();
        void EnumRfc1766();
        void GetRfc1766Info();
        void CreateConvertCharset();
        void ConvertStringInIStream();
        void ConvertStringToUnicodeEx();
        void ConvertStringFromUnicodeEx();

        [PreserveSig]
        int DetectCodepageInIStream(MultiLanguageDetectCodePage flags, uint dwPrefWinCodePage, IStream pstmIn, ref DetectEncodingInfo lpEncoding, ref int pnScores);

        void DetectInputCodepage();
        void ValidateCodePage();
        void GetCodePageDescription();
        void IsCodePageInstallable();
        void SetMimeDBSource();
        void GetNumberOfScripts();
        void EnumScripts();
        void ValidateCodePageEx();
    }
}
