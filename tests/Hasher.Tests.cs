/*
 * Checks that the shared Hasher instance returns the standard SHA-1 digest of "abc" and is one
 * object on every read.
 */
using System.Text;
using Xunit;

public class HasherTests
{
  [Fact]
  public void Sha1OfAbcFromTheSharedInstance()
  {
    byte[] hash = Hasher.Instance.ComputeHash(Encoding.ASCII.GetBytes("abc"));
    Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", string.Concat(System.Array.ConvertAll(hash, x => x.ToString("x2"))));
    Assert.Same(Hasher.Instance, Hasher.Instance);
  }
}
