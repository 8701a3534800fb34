/*
 * Callback that picks a Zlib CompressionLevel from a local file name and its name inside the
 * archive.
 */
using System;

namespace Ionic.Zip
{
public delegate Ionic.Zlib.CompressionLevel SetCompressionCallback(String localFileName,String fileNameInArchive);
}
