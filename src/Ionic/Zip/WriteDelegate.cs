/*
 * Callback that takes an entry name and a Stream, with no return value.
 */
using System.IO;

namespace Ionic.Zip
{
    public delegate void WriteDelegate(string entryName, Stream stream);
}
