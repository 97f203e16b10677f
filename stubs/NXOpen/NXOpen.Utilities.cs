// Stand-in for NX's assembly NXOpen.Utilities.dll, so that a journal's using line resolves.
namespace NXOpen.Utilities
{
    public class NXObjectManager { }
}
