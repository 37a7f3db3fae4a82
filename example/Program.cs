/*
 * Encrypts the first argument, keyed by the second argument's ASCII bytes when given, then prints
 * the ciphertext and its decryption.
 */
using System;
using System.Text;

namespace AlleMex
{
    class Program
    {
        static void Main(string[] args)
        {
            byte[] Key = args.Length > 1 ? Encoding.ASCII.GetBytes(args[1]) : null;
            cCryptography c = new cCryptography();
            string crittato = c.Crypt(Key, args[0]);
            Console.WriteLine(crittato);
            Console.WriteLine(c.DeCrypt(Key, crittato));
        }
    }
}
