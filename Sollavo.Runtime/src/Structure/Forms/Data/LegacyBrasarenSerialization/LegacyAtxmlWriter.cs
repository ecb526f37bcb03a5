/*
 * Converts legacy Brasaren return data back into ATXml, from file to file or from stream to
 * stream. Each overload loads the source, converts it, saves the result, and then releases both
 * native handles. Both overloads throw before any native call when the process is 64-bit.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using G2ControlCenterServices.Utility.TwoFishComplete;
using Sollavo.Core;

namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
	public class LegacyAtxmlWriter : MelrilixConvertInterop
	{
        /// <summary>
        /// File version. It loads the return by path and saves the converted data to dest's full
        /// path.
        /// </summary>
        public void ToAtxml(FileInfo source, FileInfo dest)
        {
            if (ProcessEx.Is64BitProcess())
                throw new BadImageFormatException("The Host Application must run in a 32-bit process space to access LegacyAtxmlWriter functionality");

            int src = LoadFile(source.FullName, null, SourceFmt.SRCFMT_BRASAREN_RETURN, InternalFmt.INTLIBFMT_BRASAREN_RETURN);
            int dst = ConvertData(src, null, InternalFmt.INTLIBFMT_BRASAREN_RETURN, ConvFlags.INTLIBFMT_BRASAREN_FALSE);
            SaveFile(dst, dest.FullName, ConvFlags.INTLIBFMT_BRASAREN_FALSE, ConvFlags.INTLIBFMT_BRASAREN_FALSE);
            ReleaseData(src);
            ReleaseData(dst);
        }

        /// <summary>
        /// Stream version. The streams are wrapped in StreamAdapter, and ConvertDataEx is used for
        /// the conversion step.
        /// </summary>
        public void ToAtxml(Stream source, Stream dest)
        {
            if (ProcessEx.Is64BitProcess())
                throw new BadImageFormatException("The Host Application must run in a 32-bit process space to access LegacyAtxmlWriter functionality");

            int src = LoadStream(new StreamAdapter(source), 0, SourceFmt.SRCFMT_BRASAREN_RETURN, InternalFmt.INTLIBFMT_BRASAREN_RETURN);
            int dst = ConvertDataEx(src, null, InternalFmt.INTLIBFMT_BRASAREN_RETURN, ConvFlags.INTLIBFMT_BRASAREN_FALSE);
            SaveStream(dst, new StreamAdapter(dest), ConvFlags.INTLIBFMT_BRASAREN_FALSE, ConvFlags.INTLIBFMT_BRASAREN_FALSE);
            ReleaseData(src);
            ReleaseData(dst);
        }
    }
}
