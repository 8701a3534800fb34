/*
 * Callback that, given an entry name, returns a Stream for it.
 */
using System.IO;

namespace Ionic.Zip
{
    public delegate Stream OpenDelegate(string entryName);
}
