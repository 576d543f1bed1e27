/*
 * Checks the security center against settings XML. Settings writes a SecuritySettings file, points
 * SECURITY_SETTINGS at it and refreshes; null removes the variable so the shipped settings apply
 * again. Both tests restore those settings in finally, because the refreshed state is shared.
 */
using System;
using System.IO;
using Xunit;
using Permission = SSecurityCenterSupport.SecurityPermission;

public unsafe class SecurityTests
{
  // The program finds its settings through its environment; null goes back to the shipped file.
  private static void Settings(string xml)
  {
    string path = null;
    if (xml != null)
    {
      // The argument supplies the start tag's attributes, its closing bracket and the child
      // elements.
      File.WriteAllText(path = Path.Combine(Path.GetTempPath(), "security-test.xml"), "<SecuritySettings " + xml + "</SecuritySettings>");
    }
    Environment.SetEnvironmentVariable("SECURITY_SETTINGS", path);
    Module1.SecurityCenterRefreshEditionInformation();
  }

  [Fact]
  public void KeyBytesInABufferTheNextCallFrees()
  {
    // Encryption is on with two keys. The first, algorithm 2 with hex 010203, is the one returned.
    Settings("EncryptLabelFormats='true'><EncryptionKey Algorithm='2' Key='010203'/><EncryptionKey Algorithm='1' Key='09'/>");
    try
    {
      var s = (SSecurityCenterSupport*)Native.Block(12);
      SSecurityCenterSupport.EncryptionAlgorithm algorithm;
      byte* bytes = null;
      Assert.True(Module1.SecurityCenterHasFormatEncryptionKeys());
      Assert.Equal(3, Module1.SecurityCenterGetEncryptionKey(s, &algorithm, &bytes));
      Assert.True((int)algorithm == 2 && bytes[0] == 1 && bytes[1] == 2 && bytes[2] == 3);
      byte* first = bytes;
      // Each call frees the previous buffer before allocating, so the same address comes back.
      Module1.SecurityCenterGetEncryptionKey(s, &algorithm, &bytes);
      Assert.True(first == bytes, "the freed buffer is handed out again");
      // With no out pointer the call returns 0, keeps the algorithm and zeroes the buffer pointer
      // at +8.
      Assert.Equal(0, Module1.SecurityCenterGetEncryptionKey(s, &algorithm, null));
      Assert.True((int)algorithm == 2 && *(int*)((byte*)s + 8) == 0);
      Settings("EncryptLabelFormats='false'><EncryptionKey Algorithm='2' Key='010203'/>");
      // With encryption off, no key comes back and the algorithm is 0, though a key is listed.
      Assert.Equal(0, Module1.SecurityCenterGetEncryptionKey(s, &algorithm, &bytes));
      Assert.Equal(0, (int)algorithm);
    }
    finally
    {
      Settings(null);
    }
  }

  [Theory]
  [InlineData(true)]
  [InlineData(false)]
  public void PermissionsAsTheSettingsGrantThem(bool allowOverride)
  {
    Assert.False(Module1.SecurityCenterEncryptLabelFormats() || Module1.SecurityCenterHasFormatEncryptionKeys());
    Assert.True(Module1.SecurityCenterHasPotentialPermission(Permission.Print, true));
    Settings($"AllowLoginOverride='{allowOverride.ToString().ToLower()}'><Deny Permission='Print' Override='true'/><Deny Permission='Export'/>");
    try
    {
      // Modify is never denied. Print is denied with Override, so it passes only for a false
      // second argument while login override is allowed. Export's denial has no override and
      // always fails.
      Assert.Equal(allowOverride, Module1.SecurityCenterAllowLoginOverride());
      Assert.True(Module1.SecurityCenterHasPotentialPermission(Permission.Modify, true));
      Assert.Equal(allowOverride, Module1.SecurityCenterHasPotentialPermission(Permission.Print, false));
      Assert.False(Module1.SecurityCenterHasPotentialPermission(Permission.Print, true) || Module1.SecurityCenterHasPotentialPermission(Permission.Export, false));
    }
    finally
    {
      Settings(null);
      Module1.SecurityCenterCleanup();
    }
  }
}
