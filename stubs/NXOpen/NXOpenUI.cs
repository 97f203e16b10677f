// Stand-in for NX's assembly NXOpenUI.dll, so that a journal's using line resolves.
namespace NXOpenUI
{
    public class NXInputBox { }
}
