/*
 * Checks GetMD5 against a known upper-case hex digest and that Encrypt then Decrypt with one fixed
 * key and IV returns each input unchanged.
 */
using Xunit;

namespace DataAccessEngine.Tests
{
    public class SecurityTests
    {
        static readonly byte[] Key = { 1, 2, 3, 4, 5, 6, 7, 8 }, IV = { 8, 7, 6, 5, 4, 3, 2, 1 };

        [Fact]
        public void Md5IsTheHexDigestOfTheUtf16Text()
        {
            // MD5 of "abc" as UTF-16LE bytes (61 00 62 00 63 00).
            Assert.Equal("CE1473CF80C6B3FDA8E3DFC006ADC315", new DataSecurity().GetMD5("abc"));
        }

        [Theory]
        [InlineData("secret")]
        [InlineData("secret4")] // its cipher text holds a zero byte
        [InlineData("café")] // not ASCII
        public void EncryptedTextDecryptsBack(string text)
        {
            DataSecurity security = new DataSecurity();
            string cipher = security.Encrypt(text, Key, IV);
            // The cipher text must differ from the plain text, so a round trip that leaves the
            // input untouched fails.
            Assert.NotEqual(text, cipher);
            Assert.Equal(text, security.Decrypt(cipher, Key, IV));
        }
    }
}
