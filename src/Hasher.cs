/*
 * Creates one shared SHA1 object on the first read of Instance and returns that same object on
 * every later read.
 */
using System.Security.Cryptography;
internal class Hasher
{
    // Properties
    public static SHA1 Instance
    {
        get
        {
            if ((m_hasher == null))
            {
                m_hasher = SHA1.Create();
            }

            return m_hasher;
        }
    }

    // Fields
    private static SHA1 m_hasher = null;

    // Constructors
    public Hasher()
    {
    }
}
