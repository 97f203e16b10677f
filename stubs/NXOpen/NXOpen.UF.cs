// Stand-in for NX's assembly NXOpen.UF.dll, so that a journal's using line resolves.
namespace NXOpen.UF
{
    public class UFSession { }
}
