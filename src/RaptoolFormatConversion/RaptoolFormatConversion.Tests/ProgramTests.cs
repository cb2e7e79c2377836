/*
 * Each test runs the conversion program's own entry point by reflection with a file path, captures
 * what it prints, and checks the converted file written beside the source. Run swaps Console.Out
 * for a StringWriter and restores it in finally, so later tests still print to the real console
 * even when the entry point throws.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace RaptoolFormatConversion.Tests
{
    // Starts the program through its own entry point, as its users do, in a temporary folder.
    public class ProgramTests : IDisposable
    {
        // "Hello Raptool!" under AES-128-CBC/PKCS7, key and IV the UTF-16LE bytes of "KEY_HERE"
        // (openssl enc -aes-128-cbc -K 4b00450059005f004800450052004500 -iv 4b00450059005f004800450052004500).
        const string Plain = "Hello Raptool!";
        const string CipherHex = "3735ca417bb0dbbaef9f247cbbe51b90";

        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own empty folder,
        /// deleted recursively in Dispose.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("raptool").FullName;

        public void Dispose() => Directory.Delete(dir, true);

        static string Run(params string[] args)
        {
            MethodInfo main = Assembly.Load("RaptoolFormatConversion").EntryPoint!;
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            // Trim drops the newline that WriteLine appends, so the exact message strings can be
            // compared.
            return output.ToString().Trim();
        }

        [Fact]
        public void EncryptsRapxxxToRap()
        {
            string src = Path.Combine(dir, "notes.rapxxx");
            File.WriteAllText(src, Plain);

            Assert.Equal("Done converting from rapxxx to rap", Run(src));
            // The output keeps the source's folder and base name with the extension swapped, and
            // lower-case hex matches the constant.
            Assert.Equal(CipherHex, Convert.ToHexStringLower(File.ReadAllBytes(Path.Combine(dir, "notes.rap"))));
        }

        [Fact]
        public void DecryptsRapToRapxxx()
        {
            string src = Path.Combine(dir, "notes.rap");
            File.WriteAllBytes(src, Convert.FromHexString(CipherHex));

            Assert.Equal("Done converting from rap to rapxxx", Run(src));
            Assert.Equal(Plain, File.ReadAllText(Path.Combine(dir, "notes.rapxxx")));
        }

        [Fact]
        public void ReportsMissingArgumentOtherExtensionAndDamagedRap()
        {
            string other = Path.Combine(dir, "notes.txt");
            File.WriteAllText(other, Plain);
            string damaged = Path.Combine(dir, "damaged.rap");
            // Thirty hex digits give 15 bytes, one short of a 16-byte AES block, so decryption
            // cannot complete.
            File.WriteAllBytes(damaged, Convert.FromHexString(CipherHex.Substring(0, 30)));

            // With no arguments, params passes an empty array.
            Assert.Equal("Please enter arguments", Run());
            Assert.Equal("No Result", Run(other));
            Assert.Equal("Execution failed!", Run(damaged));
        }
    }
}
