/*
 * Two entry-adding modes: AddOnly is explicitly zero and AddOrUpdate is one.
 */
namespace Ionic.Zip
{
    internal enum AddOrUpdateAction
    {
        AddOnly = 0,
        AddOrUpdate
    }
}
