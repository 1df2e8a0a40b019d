/*
 * Checks ConfigReader and ConfigWriter without a form: parsing values with the literal kind each
 * was written in, comments and nested objects, reporting each parse error with its line, and
 * writing each kind in its own form. Read parses a temporary file into a fresh root and closes the
 * reader in finally, so Line stays readable after a throw.
 */
using System;
using System.IO;
using Xunit;

namespace EmuLaunch.Tests
{
    public class ConfigReaderWriterTests
    {
        static ConfigObject Read(string text, out ConfigReader reader)
        {
            string file = Path.Combine(UI.TempDir(), "read.emu");
            File.WriteAllText(file, text);
            reader = new ConfigReader(file);
            ConfigObject root = new ConfigObject("", "root");
            try
            {
                reader.ReadFileContent(root);
            }
            finally
            {
                reader.Close();
            }
            return root;
        }

        static ConfigObject Read(string text)
        {
            ConfigReader reader;
            return Read(text, out reader);
        }

        /// <summary>
        /// Checks the kind as well as the value, so 017 must come back as 15 marked Oct.
        /// </summary>
        static void AssertValue(ConfigObject obj, string name, object value, ConfigProperty.Kind kind)
        {
            Assert.Equal(value, obj.GetProperty(name).Value);
            Assert.Equal(kind, obj.GetProperty(name).theKind);
        }

        [Fact]
        public void NumbersAreReadInDecimalHexAndOctal()
        {
            // 0x1fA shows hex digits are read in either case; 017 is octal, 1*8 + 7 = 15; a lone 0
            // counts as decimal.
            ConfigObject root = Read("a = 123; b = 0x1fA; c = 017; d = 0;");
            AssertValue(root, "a", 123UL, ConfigProperty.Kind.Dec);
            AssertValue(root, "b", 0x1faUL, ConfigProperty.Kind.Hex);
            AssertValue(root, "c", 15UL, ConfigProperty.Kind.Oct);
            AssertValue(root, "d", 0UL, ConfigProperty.Kind.Dec);
        }

        [Fact]
        public void StringsAndIdentifiersAreReadAsText()
        {
            // Single quotes keep backslashes literally; inside double quotes \" becomes a quote
            // and \\ one backslash.
            ConfigObject root = Read("a = 'C:\\dir name\\f.dd'; b = \"say \\\"hi\\\" \\\\ \"; c = yes_2;");
            AssertValue(root, "a", @"C:\dir name\f.dd", ConfigProperty.Kind.SString);
            AssertValue(root, "b", "say \"hi\" \\ ", ConfigProperty.Kind.DString);
            // yes_2 stays an identifier string, not a YesNo bool.
            AssertValue(root, "c", "yes_2", ConfigProperty.Kind.Id);
        }

        [Fact]
        public void CommentsAreSkippedAndObjectsKeepTypeAndName()
        {
            ConfigObject root = Read("# one\nsystem { // two\n /* three\n */ scsi_disk disk0 { file = 'x'; /* four **/ }\n}\n");
            ConfigObject disk = root.GetObject("system").GetObject("disk0");
            Assert.Equal("", root.GetObject("system").Type);
            Assert.Equal("scsi_disk", disk.Type);
            AssertValue(disk, "file", "x", ConfigProperty.Kind.SString);
            // disk0 is reached only through system; GetObject on the root does not find it.
            Assert.Null(root.GetObject("disk0"));
        }

        /// <summary>
        /// Each row gives input, the line the error must be reported on, and part of the message;
        /// an unclosed object is reported on the line after its last newline.
        /// </summary>
        [Theory]
        [InlineData("a = 1;\nb = 09;", 2, "Invalid number")]
        [InlineData("a = 0x;", 1, "invalid number")]
        [InlineData("a = 1;\n\nb = 'open", 3, "single-quote string")]
        [InlineData("a = \"open", 1, "double-quote string")]
        [InlineData("a = 1\nb = 2;", 2, "semicolon expected")]
        [InlineData("a {\n b = 1;\n", 3, "Curly close bracket expected")]
        [InlineData("a = 1;\n}", 2, "failed to parse a file content")]
        [InlineData("/* open\n\n", 3, "block comment")]
        [InlineData("a = 1 / 2;", 1, "invalid operator")]
        [InlineData("a = @;", 1, "unrecognized character")]
        [InlineData("a b c;", 1, "invalid declaration")]
        [InlineData("a = ;", 1, "invalid property value")]
        [InlineData("a = 1;\na = 2;", 2, "same key")]
        public void ParseErrorsNameTheirLine(string text, uint line, string error)
        {
            // Read assigns the reader before parsing, so after a parse error it still holds the
            // reader whose Line is checked.
            ConfigReader reader = null;
            Exception e = Record.Exception(() => Read(text, out reader));
            Assert.NotNull(e);
            Assert.Contains(error, e.Message);
            Assert.Equal(line, reader.Line);
        }

        [Fact]
        public void EachKindIsWrittenInItsOwnForm()
        {
            ConfigObject root = new ConfigObject("", "root");
            root.AddProperty(new ConfigProperty("", "dec", 42UL, ConfigProperty.Kind.Dec));
            root.AddProperty(new ConfigProperty("", "hex", 255UL, ConfigProperty.Kind.Hex));
            root.AddProperty(new ConfigProperty("", "oct", 8UL, ConfigProperty.Kind.Oct));
            root.AddProperty(new ConfigProperty("", "id", "es40", ConfigProperty.Kind.Id));
            root.AddProperty(new ConfigProperty("", "s", @"C:\a b", ConfigProperty.Kind.SString));
            root.AddProperty(new ConfigProperty("", "q", "ab'", ConfigProperty.Kind.SString));
            root.AddProperty(new ConfigProperty("", "d", "a\\\"b", ConfigProperty.Kind.DString));
            // A property's type is written before its name, as "int on"; an empty type is left
            // out.
            root.AddProperty(new ConfigProperty("int", "on", true, ConfigProperty.Kind.YesNo));
            root.AddProperty(new ConfigProperty("", "off", false, ConfigProperty.Kind.YesNo));
            ConfigObject child = new ConfigObject("serial", "com1");
            child.AddProperty(new ConfigProperty("", "port", (ushort)20000, ConfigProperty.Kind.Dec));
            root.AddObject(child);

            string file = Path.Combine(UI.TempDir(), "write.emu");
            ConfigWriter writer = new ConfigWriter(file);
            writer.WriteFileContent(root);
            writer.Close();

            // Expects a leading newline, 0x for hex, a leading 0 for octal (8 as 010), \' inside
            // single quotes, yes and no, four-space indentation inside objects and no trailing
            // newline.
            Assert.Equal("\ndec = 42;\nhex = 0xff;\noct = 010;\nid = es40;\ns = 'C:\\a b';\nq = 'ab\\'';" +
                         "\nd = \"a\\\\\\\"b\";\nint on = yes;\noff = no;\nserial com1 {\n    port = 20000;\n}",
                         File.ReadAllText(file).Replace(Environment.NewLine, "\n"));
        }
    }
}
