using System;
using System.IO;
using Sollavo.Core.IO.Delphi;
using Sollavo.Core.Text.Replacement;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    /// <summary>
    /// The Delphi reader reads what the Delphi writer writes; token templates are filled from
    /// their providers.
    /// </summary>
    public class DelphiAndTokenTests
    {
        [Fact]
        public void DelphiWriterAndReaderRoundTrip()
        {
            var when = new DateTime(2000, 1, 1, 12, 0, 0);
            using (var stream = new MemoryStream())
            {
                var writer = new DelphiBinaryWriter(stream);
                writer.Write("abc");
                writer.WriteStringBuffer("name", 10);
                writer.WriteShortString("short");
                writer.Write(true);
                writer.Write(when);
                writer.Write(1234);
                writer.Flush();

                // String buffers take their full length plus the length byte.
                Assert.Equal(4 + 11 + 256 + 1 + 8 + 4, stream.Length);

                stream.Position = 0;
                var reader = new DelphiBinaryReader(stream);
                Assert.Equal("abc", reader.ReadString());
                Assert.Equal("name", reader.ReadStringBuffer(10));
                Assert.Equal("short", reader.ReadShortString());
                Assert.True(reader.ReadBoolean());
                Assert.Equal(when, reader.ReadDateTime());
                Assert.Equal(1234, reader.ReadInt32());
            }
        }

        [Fact]
        public void StringBufferLongerThanItsSpaceIsRefused()
        {
            using (var stream = new MemoryStream(new byte[] { 5, (byte)'a', (byte)'b', (byte)'c' }))
                Assert.Throws<DelphiInteropException>(() => new DelphiBinaryReader(stream).ReadStringBuffer(3));
        }

        private class Names : ITokenValueProvider
        {
            public string Name => "names";

            public object GetValue(IToken token)
            {
                switch (token.TokenName)
                {
                    case "self": return "${names.self}";
                    case "inner": return "[${env.SOLLAVO_TEST_TOKEN}]";
                    default: return token.TokenName.ToUpperInvariant();
                }
            }
        }

        [Fact]
        public void TokenReplacementProcessFillsTemplates()
        {
            Environment.SetEnvironmentVariable("SOLLAVO_TEST_TOKEN", "ok");
            var replacement = new TokenReplacement(new Names());

            Assert.Equal("Dear BOB, status ok.",
                replacement.Process("Dear ${names.bob}, status ${env.SOLLAVO_TEST_TOKEN}.", TokenReplacementOptions.Replace));

            // Alignment and format apply to the value; a nested token in a value is filled too.
            Assert.Equal("|   ABC|[ok]|",
                replacement.Process("|${names.abc,6}|${names.inner}|", TokenReplacementOptions.Replace));

            // Overlay keeps the template's width: the value is written over the token's span.
            Assert.Equal("<BOB" + new string(' ', 9) + ">", replacement.Process("<${names.bob}>"));

            // A dispatch name with no provider stays as written.
            Assert.Equal("${nobody.x}", replacement.Process("${nobody.x}", TokenReplacementOptions.Replace));

            Assert.Throws<TokenReplacementException>(() => replacement.Process("${names.self}", TokenReplacementOptions.Replace));
        }

        [Fact]
        public void TokenReplacementFillsTheSameTokenUsedTwice()
        {
            Environment.SetEnvironmentVariable("SOLLAVO_TEST_TOKEN", "ok");
            var replacement = new TokenReplacement(new Names());

            Assert.Equal("ok and ok, [ok]",
                replacement.Process("${env.SOLLAVO_TEST_TOKEN} and ${env.SOLLAVO_TEST_TOKEN}, ${names.inner}", TokenReplacementOptions.Replace));
        }

        [Fact]
        public void DelphiStringsKeepAnsiTextAndTheShortStringLayout()
        {
            // "Café" as Delphi writes it: é is the single ANSI byte 0xE9.
            using (var stream = new MemoryStream(new byte[] { 4, (byte)'C', (byte)'a', (byte)'f', 0xE9 }))
                Assert.Equal("Café", new DelphiBinaryReader(stream).ReadString());

            // A short string longer than 255 characters keeps its 256 bytes, so the next field is
            // read where it was written.
            using (var stream = new MemoryStream())
            {
                var writer = new DelphiBinaryWriter(stream);
                writer.WriteShortString(new string('x', 300));
                writer.Write(7);
                writer.Flush();
                Assert.Equal(256 + 4, stream.Length);

                stream.Position = 0;
                var reader = new DelphiBinaryReader(stream);
                Assert.Equal(new string('x', 255), reader.ReadShortString());
                Assert.Equal(7, reader.ReadInt32());
            }
        }
    }
}
