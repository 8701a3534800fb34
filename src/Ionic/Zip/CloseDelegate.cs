/*
 * Callback shape that takes an entry name and its Stream and returns nothing.
 */
using System;
using System.IO;

namespace Ionic.Zip
{
    public delegate void CloseDelegate(String entryName, Stream stream);
}
