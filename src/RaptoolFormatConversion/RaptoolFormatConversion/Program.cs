/*
 * Converts a file between the plain .rapxxx form and the Rijndael-encrypted .rap form, choosing
 * the direction from the extension of the first argument. A .rapxxx input is encrypted into a .rap
 * file in the same directory, and a .rap input is decrypted back to .rapxxx. Both directions build
 * the key from one password string, so each direction undoes the other.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;  

namespace RaptoolFormatConversion
{
    class Program
    {


        static void Main(string[] args)
        {
            try
            {
                string srcFilePath = "";
                string toFilePath = "";
                // Its UTF-16 bytes serve as both key and IV, so it must yield exactly 16 bytes
                // (eight characters), since the default 128-bit block needs a 16-byte IV.
                string Pwd = "KEY_HERE";


                // Only args[0] is read; any further arguments are ignored.
                if (args == null || args.Length < 1)
                {
                    Console.WriteLine("Please enter arguments");

                }
                else
                {
                    srcFilePath = args[0];

                    // The check ignores case, so data.RAPXXX maps to data.rap. Any other extension
                    // leaves toFilePath empty and ends in "No Result" below.
                    if (Path.GetExtension(srcFilePath).ToLower().Equals(".rapxxx"))
                    {
                        toFilePath = Path.ChangeExtension(args[0], ".rap");
                    }
                    else if (Path.GetExtension(srcFilePath).ToLower().Equals(".rap"))
                    {
                        toFilePath = Path.ChangeExtension(args[0], ".rapxxx");
                    }


                    string fileExtension = Path.GetExtension(srcFilePath).ToLower();

                    if (fileExtension.Equals(".rapxxx"))
                    {
                        //real Unicode
                        UnicodeEncoding UE = new UnicodeEncoding();

                        byte[] Key = UE.GetBytes(Pwd);

                        FileStream fsCrypt = new
                                   FileStream(toFilePath, FileMode.Create);


                        RijndaelManaged RMCrypto = new
                                        RijndaelManaged();

                        // The encryptor wraps the output file, so the plain bytes written here
                        // reach disk encrypted.
                        CryptoStream cs = new CryptoStream(fsCrypt,
                            RMCrypto.CreateEncryptor(Key, Key),
                                               CryptoStreamMode.Write);

                        FileStream fsIn = new
                                    FileStream(srcFilePath, FileMode.Open);

                        int data;
                        while ((data = fsIn.ReadByte()) != -1)
                        {
                            cs.WriteByte((byte)data);
                        }


                        fsIn.Close();
                        // Closing the CryptoStream writes the final padded block, so it must
                        // happen before the file stream is closed or the output is cut short.
                        cs.Close();
                        fsCrypt.Close();

                        Console.WriteLine("Done converting from rapxxx to rap");

                    }
                    else if (fileExtension.Equals(".rap"))
                    {
                        //real Unicode
                        UnicodeEncoding UE = new UnicodeEncoding();

                        byte[] Key = UE.GetBytes(Pwd);

                        FileStream fsCrypt = new
                                   FileStream(srcFilePath, FileMode.Open);


                        RijndaelManaged RMCrypto = new
                                        RijndaelManaged();

                        // The decryptor wraps the input file, so each ReadByte yields plaintext
                        // and the padding is removed at the end.
                        CryptoStream cs = new CryptoStream(fsCrypt,
                            RMCrypto.CreateDecryptor(Key, Key),
                                           CryptoStreamMode.Read);

                        // FileMode.Create overwrites any existing output file.
                        FileStream fsOut = new
                                FileStream(toFilePath, FileMode.Create);

                        int data;
                        while ((data = cs.ReadByte()) != -1)
                        {
                            fsOut.WriteByte((byte)data);
                        }

                        fsOut.Close();
                        cs.Close();
                        fsCrypt.Close();

                        Console.WriteLine("Done converting from rap to rapxxx");

                    }
                    else
                    {
                        Console.WriteLine("No Result");
                    }

                }
            }
            catch
            {
                // Any exception ends here, such as a missing source file or a wrong key found
                // during decryption, and only this generic message is printed.
                Console.WriteLine("Execution failed!");
            }
            
        }
    }
}
