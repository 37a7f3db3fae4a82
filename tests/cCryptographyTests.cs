/*
 * xUnit checks of cCryptography: fixed uppercase hex for a short text, and round trips of a longer
 * text with and without a caller key.
 */
using Xunit;

namespace AlleMex
{
    public class cCryptographyTests
    {
        static byte[] ChiaveCliente()
        {
            // A 32-byte key whose first byte is 7, the rest zero.
            byte[] Key = new byte[32];
            Key[0] = 7;
            return Key;
        }

        [Fact]
        public void CryptGivesUpperCaseHexWithMasterOrCallerKey()
        {
            cCryptography c = new cCryptography();
            // For "hi" the ciphertext is 32 hex digits.
            Assert.Equal("47BF9B7427E9C718B6E7E6DDA26E5D7D", c.Crypt("hi"));
            Assert.Equal("143C688FE3850AEF462EA1B2146A3975", c.Crypt(ChiaveCliente(), "hi"));
        }

        [Fact]
        public void DeCryptGivesBackLongTextWithMasterOrCallerKeyAndLowerCaseHex()
        {
            string chiaro = "The quick brown fox jumps over the lazy dog 1234567890";
            cCryptography c = new cCryptography();
            Assert.Equal(chiaro, c.DeCrypt(c.Crypt(chiaro)));
            Assert.Equal(chiaro, c.DeCrypt(ChiaveCliente(), c.Crypt(ChiaveCliente(), chiaro)));
            // Lower-casing checks that DeCrypt accepts either hex case.
            Assert.Equal(chiaro, c.DeCrypt(c.Crypt(chiaro).ToLowerInvariant()));
        }
    }
}
