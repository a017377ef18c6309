using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DallaRexLibrary;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

/// <summary>
/// Calls the library as the host does, through RoyalSecurityInterfaceBase, with the bundled tables
/// and the stubs.
/// </summary>
public class SecurityInterfaceTests
{
    private const string Password = "correct horse";
    private readonly RoyalSecurityInterfaceBase security = new RoyalSecurityInterface();

    private static SecureContainerItem MetaData(string text)
    {
        return new SecureContainerItem { ItemType = SecureContainerItemTypes.MetaData, Data = Encoding.UTF8.GetBytes(text) };
    }

    private byte[] Container(params SecureContainerItem[] items)
    {
        return this.security.GetSecureContainerContent(new SecureContainerConfiguration { Password = Password, Items = items.ToList() });
    }

    [Fact]
    public void TextRoundTripsWithPasswordAndWithStaticKey()
    {
        string encrypted = this.security.Encrypt("héllo", false, Password);
        Assert.NotEqual("héllo", encrypted);
        Assert.Equal("héllo", this.security.Decrypt(encrypted, false, Password));
        Assert.Equal("héllo", this.security.Decrypt(this.security.Encrypt("héllo", true, null), true, null));
    }

    [Fact]
    public void BytesRoundTrip()
    {
        byte[] data = { 0, 1, 2, 250, 255 };
        byte[] encrypted = this.security.Encrypt(data, false, Password);
        // Only the tail is compared because the encrypted output is longer than the input. The
        // test checks that the last five bytes are not the plain data.
        Assert.NotEqual(data, encrypted.Skip(encrypted.Length - data.Length));
        Assert.Equal(data, this.security.Decrypt(encrypted, false, Password));
    }

    [Fact]
    public void PasswordHashVerifiesAgainstDocument()
    {
        var document = new DallaRexLibrary.DallaRex { PasswordHash = this.security.GetPasswordHash(Password) };
        Assert.True(this.security.VerifyPassword(document, Password));
    }

    [Fact]
    public void ContainerRoundTripsMetaData()
    {
        SecureContainerConfiguration read = this.security.GetSecureContainerFromRawData(this.Container(MetaData("meta")), Password);
        SecureContainerItem item = Assert.Single(read.Items);
        Assert.Equal(SecureContainerItemTypes.MetaData, item.ItemType);
        Assert.Equal("meta", Encoding.UTF8.GetString(item.Data));
    }

    [Fact]
    public void ManifestHoldsOnlyTheBundleYetServesTheTables()
    {
        var assembly = typeof(RoyalSecurityInterface).Assembly;
        // Only one name is listed, yet the next line opens a different name. The test passes only
        // while that unlisted name is still served.
        Assert.Equal(new[] { "RoyalDocument.SecurityInterface.Desktop&" }, assembly.GetManifestResourceNames());
        using (var stream = assembly.GetManifestResourceStream("RoyalDocument.SecurityInterface.Desktop%"))
        {
            byte[] header = new byte[4];
            Assert.Equal(4, stream.Read(header, 0, 4));
            Assert.Equal(new byte[] { 0, 0, 0, 0xFF }, header);
        }
    }

    [Fact]
    public void EmptyInputComesBackAsGivenWithoutPassword()
    {
        byte[] empty = new byte[0];
        Assert.Equal(string.Empty, this.security.Encrypt(string.Empty, false, null));
        // A null string decrypts to empty, a null array stays null, and an empty array comes back
        // as the same instance.
        Assert.Equal(string.Empty, this.security.Decrypt((string)null, false, null));
        Assert.Null(this.security.Encrypt((byte[])null, false, null));
        Assert.Same(empty, this.security.Encrypt(empty, false, null));
        Assert.Same(empty, this.security.Decrypt(empty, false, null));
    }

    [Fact]
    public void MissingPasswordIsRefusedWithoutStaticKey()
    {
        Assert.Equal("Password missing.", Assert.Throws<ArgumentException>(() => this.security.Encrypt("x", false, null)).Message);
        // With no password a one-byte array is refused as an ArgumentException, before any cipher
        // work.
        Assert.Throws<ArgumentException>(() => this.security.Decrypt(new byte[] { 1 }, false, null));
    }

    [Fact]
    public void StaticKeyWinsOverGivenPassword()
    {
        string encrypted = this.security.Encrypt("x", true, Password);
        Assert.Equal("x", this.security.Decrypt(encrypted, true, "another"));
        // Output made with the static key cannot be read with the password, so useStaticKey must
        // match on both sides.
        Assert.ThrowsAny<CryptographicException>(() => this.security.Decrypt(encrypted, false, Password));
    }

    [Fact]
    public void WrongPasswordFails()
    {
        Assert.ThrowsAny<CryptographicException>(() => this.security.Decrypt(this.security.Encrypt("x", false, Password), false, "wrong"));
        Assert.ThrowsAny<CryptographicException>(() => this.security.Decrypt(this.security.Encrypt(new byte[] { 7 }, false, Password), false, "wrong"));
        var document = new DallaRexLibrary.DallaRex { PasswordHash = this.security.GetPasswordHash(Password) };
        Assert.False(this.security.VerifyPassword(document, "wrong"));
        // A wrong container password surfaces as the ZipException of SharpZipLib, not as a
        // CryptographicException.
        Assert.Throws<ZipException>(() => this.security.GetSecureContainerFromRawData(this.Container(MetaData("meta")), "wrong"));
    }

    [Fact]
    public void EncryptedTextShorterThanMinimumIsRefused()
    {
        // Cuts the decoded output to 79 bytes. The test expects that length to be refused with the
        // short-data message.
        string shortText = Convert.ToBase64String(Convert.FromBase64String(this.security.Encrypt("x", false, Password)), 0, 79);
        Assert.Equal("Data is too short.", Assert.Throws<ArgumentException>(() => this.security.Decrypt(shortText, false, Password)).Message);
    }

    [Fact]
    public void StoredHashReproducesItselfWhileNoHashGivesFreshSalt()
    {
        string hash = this.security.GetPasswordHash(Password);
        // Passing the stored hash reproduces it exactly. Two hashes made without one differ
        // already in their first 32 characters.
        Assert.Equal(hash, this.security.GetPasswordHash(Password, hash));
        Assert.NotEqual(hash.Substring(0, 32), this.security.GetPasswordHash(Password).Substring(0, 32));
    }

    [Fact]
    public void OnlyFirstMetaDataItemIsWritten()
    {
        // Two metadata items go in, but only the first comes back.
        byte[] content = this.Container(MetaData("first"), MetaData("second"));
        SecureContainerItem item = Assert.Single(this.security.GetSecureContainerFromRawData(content, Password).Items);
        Assert.Equal("first", Encoding.UTF8.GetString(item.Data));
    }

    [Fact]
    public void ContainerWithoutItemsReadsBackEmpty()
    {
        // A container with no items still reads back, with an empty Items list rather than null.
        Assert.Empty(this.security.GetSecureContainerFromRawData(this.Container(), Password).Items);
    }
}
