// Stand-in for the game's data-file encryption. The project's data files ship as plain XML and no
// decoder is written, so both directions hand back the bytes they are given.
namespace Spoids
{
    static class DataProtection
    {
        public static byte[] DecryptBytes(byte[] data, string password, string salt) { return data; }
        public static byte[] EncryptBytes(byte[] data, string password, string salt) { return data; }
    }
}
